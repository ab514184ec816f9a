/*
 * A named theme with a Light and a Dark palette and a spacing value. Each palette has seven color
 * roles, from Primary to Warning, and each role gives Light, Main and Dark color strings. These
 * types have no data-contract attributes.
 */
namespace PowerShellUniversal
{
    public class Theme : IModel
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public ThemePalette Light { get; set; }
        public ThemePalette Dark { get; set; }
        public int Spacing { get; set; }
    }

    public class ThemePalette
    {
        public ThemeColor Primary { get; set; }

        public ThemeColor Secondary { get; set; }

        public ThemeColor Accent { get; set; }

        public ThemeColor Error { get; set; }

        public ThemeColor Info { get; set; }

        public ThemeColor Success { get; set; }

        public ThemeColor Warning { get; set; }
    }

    public class ThemeColor
    {
        public string Light { get; set; }

        public string Main { get; set; }

        public string Dark { get; set; }
    }
}
