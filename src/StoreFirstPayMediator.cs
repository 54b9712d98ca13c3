/*
 * Mediator for StoreFirstPayView that only receives the view by injection and registers no
 * listeners or handlers of its own.
 */
using ObdaVel.Public;
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.command.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using Gaple;

using ObdaVel.Payment;
using ObdaVel.Main;
using ObdaVel.Lobby;
using ObdaVel.Http;

using LitJson;

class StoreFirstPayMediator : EventMediator {

	[Inject]
	public StoreFirstPayView m_view{set; get; }

}
