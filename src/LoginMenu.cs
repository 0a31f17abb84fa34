/*
 * Drives the login form. LoginButton starts a coroutine that shows the loading panel, steps
 * DCF.Login to its end and then hides the panel. A "Success" answer stores the account through
 * UserAccountManager, clears the fields and hides the form; any other answer goes into the error
 * text. Instance points at the last LoginMenu to wake.
 */
using System.Collections;
using DatabaseControl;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The login form, the loading panel and the error text of the menus.
/// </summary>
public class LoginMenu : MonoBehaviour {

	//=========================================================================================

	public static LoginMenu Instance;

	public GameObject loginParent;
	public GameObject loadingParent;
	public Text Login_ErrorText;
	public InputField usernameField;
	public InputField passwordField;

	//=========================================================================================

	void Awake()
	{
		Instance = this;
	}

	//=========================================================================================

	public void ShowLoading()
	{
		loadingParent.SetActive(true);
	}

	public void HideLoading()
	{
		loadingParent.SetActive(false);
	}

	//=========================================================================================

	public void ResetAllUIElements()
	{
		usernameField.text = "";
		passwordField.text = "";
		Login_ErrorText.text = "";
	}

	//=========================================================================================

	public void LoginButton()
	{
		StartCoroutine(Login(usernameField.text, passwordField.text));
	}

	IEnumerator Login(string username, string password)
	{
		ShowLoading();
		IEnumerator e = DCF.Login(username, password);
		// Passes each yielded value on so Unity waits as the inner routine asks. When the loop
		// ends, e.Current still holds the last value yielded, which is read as the answer.
		while (e.MoveNext()) { yield return e.Current; }
		// A last value that isn't a string gives null here, which then counts as a failure.
		string response = e.Current as string;
		HideLoading();

		if (response == "Success")
		{
			UserAccountManager.instance.LogIn(username, password);
			ResetAllUIElements();
			loginParent.SetActive(false);
		}
		else
		{
			Login_ErrorText.text = response;
		}
	}

	//=========================================================================================
}
