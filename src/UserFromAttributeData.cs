/*
 * Holds three attribution strings; printData logs all three on one line.
 */
using UnityEngine;


public class UserFromAttributeData {
	public string fromCode;
	public string fromParam;
	public string fromAffiliate;

	public UserFromAttributeData () {

	}

	public void printData () {
		Debug.Log(
			"fromCode: " + fromCode + ", " +
			"fromParam: " + fromParam + ", " +
			"fromAffiliate: " + fromAffiliate
			);
	}
}
