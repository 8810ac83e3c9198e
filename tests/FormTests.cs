using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using TestLUIS;
using Xunit;

[Collection("Form")]
public class FormTests
{
    private static Form1 ShowForm()
    {
        var form = new Form1();
        form.Show();
        return form;
    }

    private static void Click(Control button)
    {
        typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(button, new object[] { EventArgs.Empty });
    }

    [Fact]
    public void StartScreenShowsTheFourButtonsAndBothBoxes()
    {
        using (var form = ShowForm())
        {
            Assert.Equal(new[] { "SPANISH", "ENGLISH", "TEST", "SEND QUERY" },
                new[] { form.CheckBox001, form.CheckBox002, form.CheckBox003, form.CheckBox004 }.Select(button => button.Text));
            Assert.Equal("...", form.TextBoxOutput1.Text);
            Assert.Contains(form.Controls.OfType<TextBox>(), box => box.Text == "INPUTQUERY");
        }
    }

    [Fact]
    public void LanguageButtonsSwitchTheLanguage()
    {
        using (var form = ShowForm())
        {
            Click(form.CheckBox002);
            Assert.Equal("Language: ENGLISH", form.TextBoxOutput1.Text);
            Assert.Equal("ENGLISH", form.language);
            Click(form.CheckBox001);
            Assert.Equal("Language: SPANISH", form.TextBoxOutput1.Text);
            Assert.Equal("SPANISH", form.language);
        }
    }
}
