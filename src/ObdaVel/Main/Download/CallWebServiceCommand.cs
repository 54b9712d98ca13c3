/*
 * A strange EventCommand with an injected download model and download service. Its constructor
 * increments a static counter that is shared by all instances, so the counter counts every
 * construction of the command in the process.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.context.api;
using strange.extensions.command.impl;
using strange.extensions.injector.api;
using strange.extensions.context.impl;
using strange.extensions.dispatcher.eventdispatcher.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Main.Download
{
    public class CallWebServiceCommand : EventCommand
    {
        [Inject]
        public IDownloadModel model { get; set; }

        [Inject]
        public IDownloadService service { get; set; }

        /// <summary>
        /// This is static, so it keeps its value across command instances, and nothing shown here
        /// resets it.
        /// </summary>
        static int counter = 0;

        public CallWebServiceCommand()
        {
            counter++;
        }

        public override void Execute()
        {

        }

        void onComplete(IEvent evt)
        {

        }
    }
}
