/*
 * Underline styles, numbered from Single (0) through ThinBar (7).
 */
namespace Zallavio.RapidSpell
{
    public enum UnderlineStyle
    {
        Single = 0,
        Double = 1,
        Wavy = 2,
        ThinWavy = 3,
        Wavy2 = 4,
        Wavy3 = 5,
        Bar = 6,
        ThinBar = 7
    }
}
