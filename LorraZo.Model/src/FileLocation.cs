/*
 * Stores a named folder location whose type is kept as an int. DirTypeEnum casts that int to and
 * from FileLocationType, so a number with no matching member still reads back unchanged.
 */
namespace LorraZo.Model
{
    public class FileLocation
    {
        public int FileLocationID { get; set; }
        public int DirType { get; set; }
        public string Name { get; set; }

        public Enums.FileLocationType DirTypeEnum
        {
            get { return (Enums.FileLocationType) DirType; }
            set { DirType = (int) value; }
        }
    }
}
