using strange.extensions.command.impl;

namespace ObdaVel.Main
{
    public class ChangeBankruptDiscountCountDownStateCommand : EventCommand
    {
        [Inject]
        public IBankrupDiscountModel m_bankruptModel { get; set; }
        public override void Execute()
        {
            // A null payload clears the model; any other payload must be a boxed int countdown.
            if (null == evt.data)
            {
                m_bankruptModel.Clear();
            }
            else
            {
                int countDown = (int)evt.data;
                m_bankruptModel.SetCurOutTime(countDown);
            }
        }
    }
}
