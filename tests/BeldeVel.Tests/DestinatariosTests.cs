/*
 * xUnit tests that drive the destinatario pages through a Browser against the shared site fixture.
 * They check that a new destinatario is listed, edited in place and deleted, and that an
 * incomplete form is refused with a message naming what is missing.
 */
using Xunit;

namespace BeldeVel.Tests
{
    [Collection("site")]
    public class DestinatariosTests
    {
        readonly Browser browser = new Browser();

        // Add, list, edit and delete a destinatario through the pages.
        [Fact]
        public void NuevoEditarYBorrarDestinatario()
        {
            browser.Open("TablaDestinatarios.aspx");
            browser.Click("Button1");
            Assert.Equal("Destinatarios.aspx", browser.Page);
            // TextBox1 is the número and TextBox2 the nombre, which the list shows in row[3] and
            // row[4].
            browser.Click("Button1", ("TextBox1", "600111222"), ("TextBox2", "Lucía Pérez"));
            Assert.Equal("TablaDestinatarios.aspx", browser.Page);
            string[] row = browser.Row("Lucía Pérez");
            Assert.Equal("600111222", row[3]);

            browser.Open(browser.Link("Lucía Pérez", "Destinatarios.aspx"));
            Assert.Equal("600111222", browser.Fields()["TextBox1"]);
            Assert.Equal("Lucía Pérez", browser.Fields()["TextBox2"]);
            // Only the número changes, so the row found by its unchanged nombre must show the new
            // número.
            browser.Click("Button1", ("TextBox1", "600999888"));
            Assert.Equal(new[] { "600999888", "Lucía Pérez" }, browser.Row("Lucía Pérez")[3..]);

            // Borrar looks for the nombre in column 4, and the delete page shows the list's row[2]
            // followed by the número and the nombre.
            Assert.Equal(new[] { row[2], "600999888", "Lucía Pérez" }, browser.Borrar("Lucía Pérez", "BorrarDestinatarios.aspx", 4));
            Assert.Equal("TablaDestinatarios.aspx", browser.Page);
        }

        // A destinatario without número and/or nombre is not saved; the page says what is missing.
        [Fact]
        public void DestinatarioSinNumeroNiNombre()
        {
            browser.Open("Destinatarios.aspx");
            browser.Click("Button1");
            Assert.Equal("ERROR - No se ha introducido ni un número válido en el campo 'Número' ni un nombre vàlido en el campo 'Nombre'.", browser.Message());
            browser.Click("Button1", ("TextBox2", "Sin Número"));
            Assert.Equal("ERROR - No se ha introducido un número válido en el campo Número.", browser.Message());
            browser.Click("Button1", ("TextBox1", "622000000"), ("TextBox2", ""));
            Assert.Equal("ERROR - No se ha introducido un nombre válido en el campo Nombre.", browser.Message());
            browser.Click("Button2");
            Assert.Equal("TablaDestinatarios.aspx", browser.Page);
            Assert.DoesNotContain(browser.Rows(), cells => cells[3] == "622000000" || cells[4] == "Sin Número");
        }
    }
}
