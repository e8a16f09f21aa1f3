/*
 * Declares an empty class whose only member is a parameterless constructor, and it holds no state.
 */
using static LorraZo.Model.Enums;
using LorraZo.Model;
using LorraZo.TransferInterface;
using LorraZo.TransferController;
using LorraZo.StringResource;
using static LorraZo.Controller.Logger;

namespace LorraZo.Business
{
    public class GymFactory
    {
        public GymFactory()
        {
        }
    }
}
