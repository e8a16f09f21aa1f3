/*
 * Holds a template test's code and its name in one language.
 */
namespace LorraZo.Model
{
    public partial class fr_TemplateTest : ILangTemplateTest
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
