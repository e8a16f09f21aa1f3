/*
 * Declares an empty class whose only member is a parameterless constructor, and it holds no state.
 */
using LorraZo.Model.Enums;
using LorraZo.Model;
using LorraZo.TransferInterface;
using LorraZo.TransferController;
using LorraZo.StringResource;
using LorraZo.Controller.Logger;
using LorraZo.Controller.Encryption;

namespace LorraZo.Business
{
    public class GymFactory
    {
        public GymFactory()
        {
        }
    }
}
