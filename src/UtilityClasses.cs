/// <summary>
/// Holds the status fields of a server reply, with a derived type that adds a reward table for
/// redeemed codes.
/// </summary>
[System.Serializable]
public class WebResponse {

	public string status;
	public string statusCode;
	public string message;
  	
  	/// <summary>
  	/// Any statusCode other than exactly "OK", including null, counts as an error.
  	/// </summary>
  	public bool isError() {
  		return statusCode != Status.OK;
  	}

  	public class Status {
  		public static string OK = "OK";
  		public static string ERROR = "ERROR";
  	}

  	public class StatusCodes {
		public static string OK = "OK";
		public static string MAX_REDEEM_COUNT = "MAX_REDEEM_COUNT";
		public static string NOT_FOUND = "NOT_FOUND";
  	}
}

public class RedeemCodeWebResponse : WebResponse {
		public DropTable dropTable; // this is actually a rewards table of currency, exp, etc too
}
