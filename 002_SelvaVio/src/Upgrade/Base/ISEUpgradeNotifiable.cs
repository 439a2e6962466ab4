/*
 * Callbacks that report an upgrade's start, state text with progress, write progress and final
 * message.
 */
namespace SelvaVio.Upgrade.Base
{
    public interface ISEUpgradeNotifiable
    {
        void NotifyStart(int startState, int endState, int startProgressData, int endProgressData);
        void UpdateState(string text, int progress);
        void UpdateWritingData(int progress);
        void NotifyFinished(string message);
    }
}
