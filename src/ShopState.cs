/// <summary>
/// Menu screen state that only sets contentName to "Shop" and inherits everything else.
/// </summary>
public class ShopState : MenuScreenState {
	public ShopState() {
		contentName = "Shop";
	}
}
