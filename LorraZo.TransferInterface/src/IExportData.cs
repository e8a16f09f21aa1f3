/*
 * One item of the data exported to or read from a transfer module (patient, training, exercise
 * list, machine definitions, strings, card header). ToString gives the text that is logged.
 */
namespace LorraZo.TransferInterface
{
    public interface IExportData
    {
        string ToString();
    }
}
