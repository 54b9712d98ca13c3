/*
 * Command subclass whose dispatcher and evt properties are filled by injection: dispatcher under
 * the CONTEXT_DISPATCHER key and evt by its type alone. Retain and Release only defer to Command.
 */
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.command.api;
using strange.extensions.context.api;

namespace strange.extensions.command.impl
{
    /// <summary>
    /// Basic <see cref="ICommand"/>.
    /// 
    /// <para />
    /// Exposes:
    /// 
    /// <para />
    /// <see cref="IEventDispatcher"/> <c>dispatcher</c>
    /// 
    /// <para />
    /// <see cref="IEvent"/> <c>evt</c>
    /// </summary>
    public class EventCommand : Command
    {
        public EventCommand()
        {
        }

        /// <summary>
        /// The keyed Inject picks the context-wide dispatcher binding, not an unnamed
        /// IEventDispatcher binding.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_DISPATCHER)]
        public IEventDispatcher dispatcher { get; set; }

        [Inject]
        public IEvent evt { get; set; }

        public override void Retain()
        {
            base.Retain();
        }

        public override void Release()
        {
            base.Release();
        }
    }
}
