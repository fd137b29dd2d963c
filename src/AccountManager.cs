/*
 * Builds form POST requests to the game's account server for sign-up, sign-in, score upload,
 * scoreboard fetch and password reset, and keeps the signed-in credentials in PlayerPrefs. The
 * server action is chosen by the requestID field. Each method returns the WWW, which starts the
 * request when it is constructed, and the caller waits on it for the response. updatePlayerScore
 * and getScoresBoard read the credentials that saveData stored.
 */
using UnityEngine;

public class AccountManager  {

	public static string url = "http://game-server.example//ServerFiles//PHPController//SignController.php";
	public static WWW signIn(string userName , string password)
	{
		// Only empty strings are rejected here, and the result is then null, so callers must check
		// for null before waiting on the request.
		if(userName == string.Empty || password == string.Empty)
			return null;
		WWWForm form = new WWWForm( );
        form.AddField("requestID", 2);
		form.AddField( "username", userName);
		form.AddField( "password", password);
		WWW w = new WWW(url, form.data);     
		return w;
	}

	/// <summary>
	/// If saveData was never called, updatePlayerScore and getScoresBoard read empty strings,
	/// because GetString returns "" for a missing key.
	/// </summary>
	public static void saveData(string userName , string password)
	{
		PlayerPrefs.SetString("userName", userName);
		PlayerPrefs.SetString("password", password);
        PlayerPrefs.SetInt("validLoginInfo", 1);
	}
	public static WWW signUp(string userName , string password , string email)
	{
		if(userName == string.Empty || password == string.Empty || email == string.Empty)
			return null;
		WWWForm form = new WWWForm( );
        form.AddField("requestID", 1);
		form.AddField( "username", userName);
		form.AddField( "password", password);
		form.AddField( "email", email);
		WWW w = new WWW(url, form.data);     
		return w;
	}

	/// <summary>
	/// Sends the stored username and password again with the score, so the server can match the
	/// score to the account without a separate session.
	/// </summary>
	public static WWW updatePlayerScore(int score)
	{
		Debug.Log("Update PlayerScore");
        string userName = PlayerPrefs.GetString("userName");
        string password = PlayerPrefs.GetString("password");

		WWWForm form = new WWWForm( );
        form.AddField("requestID", 3);
		form.AddField( "username", userName);
		form.AddField( "password", password);
		form.AddField( "score", score);
		WWW w = new WWW(url, form.data);     
		return w;
	}


    public static WWW getScoresBoard()
    {
        Debug.Log("Update PlayerScore");
        string userName = PlayerPrefs.GetString("userName");

        WWWForm form = new WWWForm();
        form.AddField("requestID", 4);
        form.AddField("username", userName);
        WWW w = new WWW(url, form.data);
        return w;
    }

    /// <summary>
    /// Uses its own endpoint and sends no requestID, so it does not go through the controller that
    /// the other methods share.
    /// </summary>
    public static WWW forgotPassword(string email)
    {
        WWWForm form = new WWWForm();
        form.AddField("email", email);
        WWW w = new WWW("http://game-server.example/ServerFiles/forgotPassword.php", form.data);
        return w;
    }
}
