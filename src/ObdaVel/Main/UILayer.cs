namespace ObdaVel.Main
{
	/// <summary>
	/// UI canvas sub layers order
	/// </summary>
	public enum UILayer
	{
		/// <summary>
		/// The order sets the draw order of the sub layers, and later members draw on top.
		/// Reordering them changes what covers what.
		/// </summary>
		UILayer_Dynamic,
		UILayer_Dynamic_Sub,
		UILayer_MessageBox,
		UILayer_Pop,
	}

}
