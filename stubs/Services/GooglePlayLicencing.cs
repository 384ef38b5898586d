// Stand-in for the Google Play licence check (outside service): no licence server can be had, so it always refuses.
public static class GooglePlayLicencing
{
	/// Never true: there is no key, setting or call that makes this copy count as licensed.
	public static bool isOriginal { get { return false; } }
}
