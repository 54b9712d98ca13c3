/*
 * Final report ids; the only command, CMD_CLOSE_PANEL, sits at 2 between event codes.
 */
namespace ObdaVel.Table.Rummy
{
    public enum FinalReportCtrlEvent
    {
        EVENT_APPERA_FINAL_REPORT = 0,
        EVENT_UPDATE_SCORE_COUNT_DOWN = 1,
        CMD_CLOSE_PANEL = 2,
        EVENT_CLOSE_FINAL_REPORT_PANEL = 3,
    }
}
