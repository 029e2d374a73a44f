using System.Drawing;

namespace B2Net.Core.Themes
{
    /// <summary>The backgrounds of the forms in the current theme, the colour that test.ReadXML reads.</summary>
    public class B2Nthemes
    {
        /// <summary>
        /// The background of the named form ("Restore", "View"): the theme's art is not here, so a
        /// blank placeholder of the theme's colour (white when no theme is set).
        /// </summary>
        public static Image setheme(string formName)
        {
            Color colour = Color.White;
            string theme = test.ReadXML().Trim();
            try
            {
                if (theme.Length > 0)
                    colour = ColorTranslator.FromHtml(theme);
            }
            catch (System.Exception)
            {
            }
            Bitmap background = new Bitmap(16, 16);
            using (Graphics g = Graphics.FromImage(background))
                g.Clear(colour);
            return background;
        }
    }
}
