/*
 * Mediator for MenuView that receives the view, table model and table state by injection;
 * updateListeners has an empty body, so registering and removing attach no event handlers.
 */
using strange.extensions.mediation.impl;
using Gaple;
using Gaple.Table;

namespace ObdaVel.Table.Rummy
{
    public class MenuMeditor : EventMediator
    {

        [Inject]
        public MenuView m_view { get; set; }

        [Inject]
        public ITableModel m_model { get; set; }

        [Inject]
        public ITableState m_state { get; set; }

        public override void OnRegister()
        {
            updateListeners(true);
        }

        public override void OnRemove()
        {
            updateListeners(false);
        }

        private void updateListeners(bool toAdd)
        {

        }
    }
}
