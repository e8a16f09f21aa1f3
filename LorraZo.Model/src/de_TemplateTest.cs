/*
 * German name of a template test, keyed by Code.
 */
namespace LorraZo.Model
{
    public class de_TemplateTest : ILangTemplateTest
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
