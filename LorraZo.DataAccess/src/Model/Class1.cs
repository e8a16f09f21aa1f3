/*
 * Declares an internal class with one public method whose body is empty.
 */
using LorraZo.DataAccess.Repositories;

namespace LorraZo.DataAccess.Model
{
    class Class1
    {
        public void SAMPLE_LINQ_FUNCTIONS()
        {
          
        }
    }
}
