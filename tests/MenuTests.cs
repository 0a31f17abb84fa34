/*
 * Covers the menu scene before any match. It tests sign-in through the form and through stored
 * credentials on a later boot, the guest and Play buttons that load the lobby, interstitial ads
 * and the remove-ads purchase, store links and the offline panel. Program.Boot starts a new run
 * while PlayerPrefs and the ad count carry over, which several tests use to check the next launch.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void MenuLoadsAndPlayLoadsGameKeepingNetworkManagerAndAccount()
	{
		Assert.Contains("[LoginForm]", Program.ScreenText());
		Do("type Username alice", "type Password wonderland", "click LoginMenu.LoginButton", "wait 0.1");
		NetworkManager manager = NetworkManager.singleton;
		Do("click JoinGameAuto.PlayAsGuest");
		Assert.True(MyNetworkManager.Instance.playAsGuest);
		Do("click JoinGameAuto.Play");
		Assert.Contains("[Lobby]", Program.ScreenText());
		Assert.DoesNotContain("[LoginForm]", Program.ScreenText());
		// Loading the lobby keeps the same NetworkManager and account manager rather than creating
		// new ones.
		Assert.Same(manager, NetworkManager.singleton);
		Assert.True(UserAccountManager.instance != null);
		Assert.Equal("alice", UserAccountManager.PlayerUsername);
	}

	[Fact]
	public void InterstitialShowsUnlessAdsRemovedAndRemoveAdsStaysUnpaid()
	{
		Do("");
		Assert.Equal(1, ConsoliAds.Instance.interstitials);
		Do("click MainMenu.RemoveAds");
		// The purchase fails, so remove_ads stays at 0 and the next boot still shows an ad.
		Assert.Contains("failed", output.ToString());
		Assert.Equal(0, PlayerPrefs.GetInt("remove_ads"));
		Program.Boot();
		Do("");
		Assert.Equal(2, ConsoliAds.Instance.interstitials);

		// With remove_ads set to 1 the boot shows no interstitial, leaving the count at 2.
		PlayerPrefs.SetInt("remove_ads", 1);
		Program.Boot();
		Do("");
		Assert.Equal(2, ConsoliAds.Instance.interstitials);
	}

	[Fact]
	public void StoreLinksOpenTheAdServiceAddresses()
	{
		Do("click MainMenu.MoreApps", "click MainMenu.RateUs");
		Assert.Contains("OpenURL " + ConsoliAds.Instance.MoreFunURL(), output.ToString());
		Assert.Contains("OpenURL " + ConsoliAds.Instance.RateUsURL(), output.ToString());
	}

	[Fact]
	public void OfflinePanelShowsAndHidesOnlyWhenOnline()
	{
		Do("offline", "wait 2");
		Assert.Contains("[InternetCheckPanel]", Program.ScreenText());
		// While offline the hide button leaves the panel up; it only hides once the connection is
		// back.
		Do("click InternetReachablityCheck.HidePanelCheck");
		Assert.Contains("[InternetCheckPanel]", Program.ScreenText());
		Do("online", "click InternetReachablityCheck.HidePanelCheck");
		Assert.DoesNotContain("[InternetCheckPanel]", Program.ScreenText());
	}

	/// <summary>
	/// A wrong password gives PassError and an empty username gives UserError; either way nobody is
	/// signed in and the form stays open.
	/// </summary>
	[Theory]
	[InlineData("alice", "wrong", "PassError")]
	[InlineData("", "wonderland", "UserError")]
	public void FailedLoginShowsTheAnswerAndSignsNobodyIn(string user, string password, string answer)
	{
		Do("type Username " + user, "type Password " + password, "click LoginMenu.LoginButton", "wait 0.1");
		Assert.Equal(answer, LoginMenu.Instance.Login_ErrorText.text);
		Assert.Null(UserAccountManager.PlayerUsername);
		Assert.Equal(0, PlayerPrefs.GetInt("LoggedIn"));
		Assert.True(LoginMenu.Instance.loginParent.activeSelf);
	}

	[Fact]
	public void LoginStoresTheAccountAndStoredSignInUsesItInTheNextRun()
	{
		Do("click JoinGameAuto.CheckLogin");
		Assert.True(LoginMenu.Instance.loginParent.activeSelf);
		Assert.False(LoginMenu.Instance.loadingParent.activeSelf);

		Do("type Username alice", "type Password wonderland", "click LoginMenu.LoginButton", "wait 0.1");
		Assert.Equal("alice", UserAccountManager.PlayerUsername);
		Assert.Equal(1, PlayerPrefs.GetInt("LoggedIn"));
		// Login stores the flag and the password in PlayerPrefs, which the check on a later boot
		// reads.
		Assert.Equal("wonderland", PlayerPrefs.GetString("password"));
		Assert.False(LoginMenu.Instance.loginParent.activeSelf);

		// Clearing the name and rebooting leaves only the stored login, so CheckLogin skips the
		// form, shows loading and signs in from it.
		UserAccountManager.PlayerUsername = null;
		Program.Boot();
		Do("click JoinGameAuto.CheckLogin");
		Assert.False(LoginMenu.Instance.loginParent.activeSelf);
		Assert.True(LoginMenu.Instance.loadingParent.activeSelf);
		Do("wait 0.1");
		Assert.Equal("alice", UserAccountManager.PlayerUsername);
		Assert.False(LoginMenu.Instance.loadingParent.activeSelf);

		// A stored password that no longer matches sends the player back to the login form.
		PlayerPrefs.SetString("password", "wrong");
		Program.Boot();
		Do("click JoinGameAuto.CheckLogin", "wait 0.1");
		Assert.False(LoginMenu.Instance.loadingParent.activeSelf);
		Assert.True(LoginMenu.Instance.loginParent.activeSelf);
		Assert.Equal("PassError", LoginMenu.Instance.Login_ErrorText.text);
	}
}
