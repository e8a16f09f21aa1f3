/*
 * A name paired with an integer default value.
 */
namespace LorraZo.Model
{
    public class TrainingDefault
    {
        public string Name { get; set; }
        public int DefaultVal { get; set; }
    }
}
