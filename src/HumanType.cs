/*
 * Serializable avatar table; each entry ties a character type and id to weapon, body and head
 * model names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class HumanType: DataClassBase {
    [SerializeField]
    private List<Avatar> avatarList = new List<Avatar> ();
    
    public List<Avatar> AvatarList {
        get { return avatarList; }
    }
    
    [Serializable]
    public class Avatar {
        public CHARA_TYPE charaType;
        public int id;
        public string weaponName;
        public string bodyName;
        public string headName;
        /// <summary>
        /// Four name slots are allocated, and HumanParameter picks one by the cached language
        /// value.
        /// </summary>
        public string[] name = new string[4];
    }
}
