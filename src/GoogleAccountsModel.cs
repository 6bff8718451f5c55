/*
 * Lists Google accounts, each with a name and a key, plus the device id of the signed-in account.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GoogleAccountsModel {
  public List<GoogleAccountModel> googleAccounts;  // GoogleAccountModelの配列
  public string deviceId;  // ログインしているアドレスのデバイスID(本体には含まれない)
}

public class GoogleAccountModel {
  public string name;  // アカウント名
  public string key;      // アカウントのキー
}
