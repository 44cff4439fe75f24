using Xunit;

namespace BeldeVel.Tests
{
    [Collection("site")]
    public class DestinatariosTests
    {
        readonly Browser browser = new Browser();

        // Jobs 6-9: add, list, edit and delete a destinatario through the pages.
        [Fact]
        public void NuevoEditarYBorrarDestinatario()
        {
            browser.Open("TablaDestinatarios.aspx");
            browser.Click("Button1");
            Assert.Equal("Destinatarios.aspx", browser.Page);
            browser.Click("Button1", ("TextBox1", "600111222"), ("TextBox2", "Lucía Pérez"));
            Assert.Equal("TablaDestinatarios.aspx", browser.Page);
            string[] row = browser.Row("Lucía Pérez");
            Assert.Equal("600111222", row[3]);

            browser.Open(browser.Link("Lucía Pérez", "Destinatarios.aspx"));
            Assert.Equal("600111222", browser.Fields()["TextBox1"]);
            Assert.Equal("Lucía Pérez", browser.Fields()["TextBox2"]);
            browser.Click("Button1", ("TextBox1", "600999888"));
            Assert.Equal(new[] { "600999888", "Lucía Pérez" }, browser.Row("Lucía Pérez")[3..]);

            string borrar = browser.Link("Lucía Pérez", "BorrarDestinatarios.aspx");
            browser.Open(borrar);
            Assert.Equal(new[] { row[2], "600999888", "Lucía Pérez" }, browser.Row("Lucía Pérez"));
            browser.Click("Button2");
            Assert.Equal("TablaDestinatarios.aspx", browser.Page);
            Assert.Single(browser.Rows(), cells => cells[4] == "Lucía Pérez");
            browser.Open(borrar);
            browser.Click("Button1");
            Assert.Equal("TablaDestinatarios.aspx", browser.Page);
            Assert.DoesNotContain(browser.Rows(), cells => cells[4] == "Lucía Pérez");
        }
    }
}
