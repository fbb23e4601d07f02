using System;

// The "not enough credit" dialog: hands the chosen button's index (0 = ok, 1 = cancel) to the caller.
public static class NotEnoughCredit
{
  public static void PopNotEnoughDig( int cost, Action<int> callback )
  {
    Dialogue dlg = PrefabProvider.Instance.InstancePrefab( "dlg", null, "UIAnchorOver" ).GetComponent<Dialogue>();
    dlg.Init( string.Empty, null, string.Format( Localization.Get( "notEnoughCredit" ), cost ),
              Localization.Get( "ok" ),
              () => { if( callback != null ) callback( 0 ); },
              () => { if( callback != null ) callback( 1 ); },
              true, "pop_confirm", "cancle" );
  }
}
