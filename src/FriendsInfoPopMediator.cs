/*
 * Binds to the injected friend info popup view and pairs listener setup on registration with
 * listener teardown on removal through one toggle method.
 */
using ObdaVel.Lobby;
using strange.extensions.mediation.impl;
using ObdaVel;
using ObdaVel.OnlineState;

public class FriendsInfoPopMediator : EventMediator
{
  [Inject]
  public FriendsInfoPopView m_view { get; set; }
  public override void OnRegister()
  {
    base.OnRegister();
    this.updateListener(true);
  }

  public override void OnRemove()
  {
    base.OnRemove();
    this.updateListener(false);
  }

  private void updateListener(bool toAdd)
  {
  }
}
