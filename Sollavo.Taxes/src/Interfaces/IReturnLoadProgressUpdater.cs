/*
 * Receives progress notifications while a return loads, covering masters, rollover checks and
 * steps, and UI construction, with int totals for the counted phases.
 */
namespace Sollavo.Taxes.Interfaces
{
    public interface IReturnLoadProgressUpdater
    {

        void Start();

        void StartLoadingReturn(int total);
        void LoadMaster(string formname);

        void CheckRollover();

        void StartRollover();
        void CalculateRolloverData(bool updatingFormsBeforeRollover = false);
        void BeginAddingForms(int total);
        void AddRolloverForm(string formName);
        void BeginApplyingData(int total);
        void ApplyRolloverData(string formName);
        void FinalizingReturn();
        void RolloverDone();

        void UiConstructionStart();
        void UiConstructionEnd();
    }
}
