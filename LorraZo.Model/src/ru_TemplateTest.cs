/*
 * Holds a template test's code and name in one language.
 */
namespace LorraZo.Model
{
    public partial class ru_TemplateTest : ILangTemplateTest
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
