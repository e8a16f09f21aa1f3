/*
 * Pairs an ID of any type with a display string. Only the constructor sets the two fields, and
 * both are read-only afterwards.
 */
namespace LorraZo.Model
{
    public class Parameter<T>
    {
        private T paramID;
        private string paramString;

        public Parameter(T paramID, string paramString)
        {
            this.paramID = paramID;
            this.paramString = paramString;
        }

        public T ParamID { get { return paramID; } }
        public string ParamString { get { return paramString; } }
    }
}
