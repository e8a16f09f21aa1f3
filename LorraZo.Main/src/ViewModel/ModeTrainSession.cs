/*
 * Session modes; INITIAL is value zero, so unset fields hold it.
 */
using LorraZo.Model;

namespace LorraZo.Main.ViewModel
{
    public enum ModeTrainSession
    {
        INITIAL,
        PREVIEW,
        EDIT
    }
}
