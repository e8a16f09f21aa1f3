/*
 * Links a template test to one extra test by their IDs.
 */
namespace LorraZo.Model
{
    public class TemplateTestExtratest
    {
        public int TemplateTestID { get; set; }
        public int ExtraTestID { get; set; }
        public virtual TemplateTest templatetest { get; set; }
    }
}
