/*
 * xUnit tests that drive the monitorización pages through a Browser against the shared site
 * fixture. A monitorización is saved for a newly made destinatario, edited with one check box
 * cleared, and deleted, and it is refused while its URL or destinatario is missing.
 */
using Xunit;

namespace BeldeVel.Tests
{
    [Collection("site")]
    public class MonitorizacionTests
    {
        readonly Browser browser = new Browser();

        // Add, list, edit and delete a monitorización, its destinatario chosen from the list.
        [Fact]
        public void NuevaEditarYBorrarMonitorizacion()
        {
            string id = browser.NuevoDestinatario("Marta Gil");
            browser.Open("TablaMonitorizacion.aspx");
            browser.Click("Button1");
            Assert.Equal("Monitorizacion.aspx", browser.Page);
            // Both check boxes are posted ticked, so the list shows True twice after the URL and
            // the destinatario name.
            browser.Click("Button1", ("TextBox1", "https://ejemplo.es/estado"), ("DropDownList1", id), ("defaultCheck1", "on"), ("defaultCheck2", "on"));
            Assert.Equal("TablaMonitorizacion.aspx", browser.Page);
            string[] row = browser.Row("https://ejemplo.es/estado");
            Assert.Equal(new[] { "https://ejemplo.es/estado", "Marta Gil", "True", "True" }, row[3..]);

            browser.Open(browser.Link("https://ejemplo.es/estado", "Monitorizacion.aspx"));
            var fields = browser.Fields();
            Assert.Equal("https://ejemplo.es/estado", fields["TextBox1"]);
            Assert.Equal(id, fields["DropDownList1"]);
            Assert.True(fields.ContainsKey("defaultCheck1") && fields.ContainsKey("defaultCheck2"));
            // A null value makes Click drop defaultCheck1 from the post, as a browser does for an
            // unticked box, while defaultCheck2 stays ticked from the reloaded form.
            browser.Click("Button1", ("TextBox1", "http://ejemplo.es/"), ("defaultCheck1", null));
            Assert.Equal(new[] { "http://ejemplo.es/", "Marta Gil", "False", "True" }, browser.Row("http://ejemplo.es/")[3..]);

            // Borrar looks for the URL in column 3, and the delete page shows the list's row[2],
            // the URL, the destinatario name and the first check box.
            Assert.Equal(new[] { row[2], "http://ejemplo.es/", "Marta Gil", "False" }, browser.Borrar("http://ejemplo.es/", "BorrarMonitorizacion.aspx", 3));
            Assert.Equal("TablaMonitorizacion.aspx", browser.Page);
        }

        // A monitorización without URL and/or destinatario is not saved; the page says what is missing.
        [Fact]
        public void MonitorizacionSinUrlNiDestinatario()
        {
            string id = browser.NuevoDestinatario("Pablo Ruiz");
            browser.Open("Monitorizacion.aspx");
            browser.Click("Button1");
            Assert.Equal("ERROR - No se ha introducido ni un URL válido en el campo 'URL Web' ni un nombre válido en el campo 'Destinatario'.", browser.Message());
            browser.Click("Button1", ("DropDownList1", id));
            Assert.Equal("ERROR - No se ha introducido un URL válido en el campo 'URL Web'.", browser.Message());
            browser.Click("Button1", ("TextBox1", "https://sin-destinatario.es/"), ("DropDownList1", ""));
            Assert.Equal("ERROR - No se ha introducido un nombre válido en el campo 'Destinatario'.", browser.Message());
            // After cancelling, the URL that had no destinatario must not be listed.
            browser.Click("Button2");
            Assert.DoesNotContain(browser.Rows(), cells => cells[3] == "https://sin-destinatario.es/");
        }
    }
}
