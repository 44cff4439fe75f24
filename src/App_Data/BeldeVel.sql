-- BeldeVel: the tables that the pages read and write (SQL Server)
CREATE TABLE DatosUsuario (
    datosusuario_id int IDENTITY(1,1) PRIMARY KEY,
    numero nvarchar(50),
    nombre nvarchar(100),
    activo bit
);

CREATE TABLE Monitorizacion (
    monitorizacion_id int IDENTITY(1,1) PRIMARY KEY,
    urlweb nvarchar(500),
    activo bit,
    datosusuario_id int,
    https bit
);

CREATE TABLE Aviso (
    aviso_id int IDENTITY(1,1) PRIMARY KEY,
    fechahora datetime,
    mensaje nvarchar(1000),
    datosusuario_id int,
    avisado bit,
    msgrepetido bit,
    diarepetido int,
    horarepetido datetime
);
