/*
 * Records a successful login. LogIn keeps the username in a static field and writes a login flag,
 * the username and the password to PlayerPrefs. The object survives scene loads through
 * DontDestroyOnLoad, and instance points at the last one to wake.
 */
using UnityEngine;

/// <summary>
/// Keeps the signed-in account across scenes and stores it for the next sign-in.
/// </summary>
public class UserAccountManager : MonoBehaviour {

	//=========================================================================================

	public static UserAccountManager instance;

	public static string PlayerUsername;

	//=========================================================================================

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	//=========================================================================================

	public void LogIn(string username, string password)
	{
		PlayerUsername = username;
		PlayerPrefs.SetInt("LoggedIn", 1);
		PlayerPrefs.SetString("userName", username);
		PlayerPrefs.SetString("password", password);
	}

	//=========================================================================================
}
