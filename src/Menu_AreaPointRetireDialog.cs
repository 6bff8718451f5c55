
/// <summary>
/// Retire variant that keeps every behaviour of the continue dialog unchanged.
/// </summary>
public class Menu_AreaPointRetireDialog : Menu_AreaPointContinueDialog
{

	#region Constructor/Destructor
	#endregion Constructor/Destructor


	#region Member Functions
	#endregion Member Functions
}
