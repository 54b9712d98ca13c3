/*
 * Base for the HTTP service contracts: each exposes a readable and settable event dispatcher.
 */
using UnityEngine;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace ObdaVel.Public
{
    public interface IHttpService
    {
        IEventDispatcher dispatcher { set; get; }
    }
}
