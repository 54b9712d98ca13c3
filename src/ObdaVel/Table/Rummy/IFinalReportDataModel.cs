/*
 * Stores one final report and an int for the scoring time left, each with a setter and getter.
 */
namespace ObdaVel.Table.Rummy
{
    public interface IFinalReportDataModel
    {
        void SetReportDatas(FinalReportData data);

        FinalReportData GetReportDatas();

        void SetLeftScoringTime(int time);

        int GetLeftScoringTime();
    }
}
