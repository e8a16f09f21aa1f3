/*
 * Holds a localized template test name keyed by its string Code.
 */
namespace LorraZo.Model
{
    public class nl_TemplateTest : ILangTemplateTest
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
