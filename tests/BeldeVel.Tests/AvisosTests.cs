/*
 * xUnit tests that drive the aviso pages over HTTP with a Browser, against the site that the
 * shared "site" fixture starts on an empty database. Each test first saves its own destinatario
 * and uses its id as the DropDownList1 value, and it finds rows by its own distinct text, because
 * the database is shared with the other page tests.
 */
using Xunit;

namespace BeldeVel.Tests
{
    /// <summary>
    /// Being in the "site" collection makes xUnit share one Site fixture with the other page tests
    /// and run them one after another, not in parallel.
    /// </summary>
    [Collection("site")]
    public class AvisosTests
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so each test gets a fresh Browser, which keeps
        /// the last page's URL and HTML for Click to post back.
        /// </summary>
        readonly Browser browser = new Browser();

        /// <summary>
        /// The other fields keep whatever the blank Registro.aspx renders, and saving must land
        /// back on the list.
        /// </summary>
        void NuevoAviso(string fecha, string hora, string mensaje, string destinatario)
        {
            browser.Open("Registro.aspx");
            browser.Click("Button1", ("TextBoxStartDate", fecha), ("TextBoxStartHour", hora), ("TextBox4", mensaje), ("DropDownList1", destinatario));
            Assert.Equal("TablaRegistro.aspx", browser.Page);
        }

        // Add an aviso from the list, see it listed with its weekday and hour, edit it, delete it.
        [Fact]
        public void NuevoEditarYBorrarAviso()
        {
            string id = browser.NuevoDestinatario("Elena Sanz");
            browser.Open("TablaRegistro.aspx");
            Assert.Matches(@"^\d{4}-\d{2}-\d{2}$", browser.Fields()["TextBoxStartDate"]);
            Assert.Matches(@"^\d{2}:\d{2}$", browser.Fields()["TextBoxStartHour"]);
            // Button1 on the list opens Registro.aspx for a new aviso, and its DropDownList1 must
            // already offer the destinatario saved above.
            browser.Click("Button1");
            Assert.Equal("Registro.aspx", browser.Page);
            Assert.Contains("Elena Sanz", browser.Html);
            // defaultCheck1 is left out, so only defaultCheck2 is posted as ticked.
            browser.Click("Button1", ("TextBoxStartDate", "2030-05-06"), ("TextBoxStartHour", "09:15"), ("TextBox4", "Cita con el médico"),
                ("DropDownList1", id), ("defaultCheck2", "on"), ("DropDownList2", "2"), ("TextBox5", "18:30"));
            Assert.Equal("TablaRegistro.aspx", browser.Page);
            string[] row = browser.Row("Cita con el médico");
            Assert.Matches("2030.*09:15", row[3]);
            // From index 4 come the mensaje, the destinatario name, the two check boxes, the
            // weekday expected for DropDownList2 value 2, and TextBox5's hour.
            Assert.Equal(new[] { "Cita con el médico", "Elena Sanz", "False", "True", "Wednesday", "18:30" }, row[4..]);

            // The form opened by the edit link must come back with every saved value, including
            // the destinatario id and DropDownList2.
            browser.Open(browser.Link("Cita con el médico", "Registro.aspx"));
            var fields = browser.Fields();
            Assert.Equal(new[] { "2030-05-06", "09:15", "Cita con el médico", id, "2", "18:30" },
                new[] { fields["TextBoxStartDate"], fields["TextBoxStartHour"], fields["TextBox4"], fields["DropDownList1"], fields["DropDownList2"], fields["TextBox5"] });
            // Fields lists only ticked check boxes, so this shows that defaultCheck2 stayed ticked
            // and defaultCheck1 did not.
            Assert.True(fields.ContainsKey("defaultCheck2") && !fields.ContainsKey("defaultCheck1"));
            // Click posts the reloaded form with only these three fields changed, so the date,
            // hour, destinatario and TextBox5 must survive the update.
            browser.Click("Button1", ("TextBox4", "Cita con la dentista"), ("defaultCheck1", "on"), ("DropDownList2", "6"));
            Assert.Equal(new[] { "Cita con la dentista", "Elena Sanz", "True", "True", "Sunday", "18:30" }, browser.Row("Cita con la dentista")[4..]);

            // Column 4 is where Borrar looks for the mensaje, and the delete page must show the
            // same two leading cells as the list row.
            Assert.Equal(new[] { row[2], row[3], "Cita con la dentista", "Elena Sanz", "True" }, browser.Borrar("Cita con la dentista", "BorrarRegistro.aspx", 4));
            Assert.Equal("TablaRegistro.aspx", browser.Page);
        }

        // The filter keeps the avisos after the given date and hour; "Todos" shows all again; both are needed.
        [Fact]
        public void FiltrarAvisosPorFecha()
        {
            string id = browser.NuevoDestinatario("Jorge Vidal");
            NuevoAviso("2031-01-10", "08:00", "Aviso temprano", id);
            NuevoAviso("2031-01-20", "08:00", "Aviso tardío", id);
            // 07:00 on 2031-01-15 lies between the two avisos at 08:00 on the 10th and the 20th,
            // so only the later one passes.
            browser.Click("Button2", ("TextBoxStartDate", "2031-01-15"), ("TextBoxStartHour", "07:00"));
            Assert.Null(browser.Message());
            Assert.Contains(browser.Rows(), cells => cells[4] == "Aviso tardío");
            Assert.DoesNotContain(browser.Rows(), cells => cells[4] == "Aviso temprano");
            browser.Click("Button3");
            Assert.Contains(browser.Rows(), cells => cells[4] == "Aviso temprano");

            // A missing date, a missing hour or both each get their own message.
            browser.Click("Button2", ("TextBoxStartDate", ""), ("TextBoxStartHour", ""));
            Assert.Equal("ERROR - Introduzca una fecha y hora válidas.", browser.Message());
            browser.Click("Button2", ("TextBoxStartDate", ""), ("TextBoxStartHour", "07:00"));
            Assert.Equal("ERROR - Introduzca una fecha válida.", browser.Message());
            browser.Click("Button2", ("TextBoxStartDate", "2031-01-15"), ("TextBoxStartHour", ""));
            Assert.Equal("ERROR - Introduzca una hora válida.", browser.Message());
        }

        // An aviso without mensaje and/or destinatario is not saved; cancel goes back to the list.
        [Fact]
        public void AvisoSinMensajeNiDestinatario()
        {
            string id = browser.NuevoDestinatario("Clara Moya");
            browser.Open("Registro.aspx");
            // A blank form reports both missing fields at once, and the next posts set one field
            // at a time.
            browser.Click("Button1");
            Assert.Equal("ERROR - No se ha introducido ni un mensaje válido en el campo 'Mensaje' ni un nombre válido en el campo 'Destinatario'.", browser.Message());
            browser.Click("Button1", ("DropDownList1", id));
            Assert.Equal("ERROR - No se ha introducido un mensaje válido en el campo 'Mensaje'.", browser.Message());
            // An empty DropDownList1 undoes the destinatario chosen in the previous post.
            browser.Click("Button1", ("TextBox4", "Aviso sin destinatario"), ("DropDownList1", ""));
            Assert.Equal("ERROR - No se ha introducido un nombre válido en el campo 'Destinatario'.", browser.Message());
            // Cancelling returns to the list, where the refused aviso must be absent.
            browser.Click("Button2");
            Assert.Equal("TablaRegistro.aspx", browser.Page);
            Assert.DoesNotContain(browser.Rows(), cells => cells[4] == "Aviso sin destinatario");
        }
    }
}
