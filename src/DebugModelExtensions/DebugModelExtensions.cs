/*
 * Debug extension methods that put test data into battle models. Their Conditional attributes make
 * the compiler drop every call to them unless UNITY_EDITOR or the matching debug symbol is defined
 * where the call is compiled; either symbol alone is enough.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Diagnostics;

namespace DebugModelExtensions{
  public static class DebugBattleModelExtensions{
    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_EXTRAPHASE")]
    public static void AddExtraPhase( this BattleModel model ){
      foreach( BattleDataModel battleDataModel in model.battle ){
      }
    }

    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_EXTRAPHASE")]
    public static void AddExtraPhase( this BattleDataModel model ){
      // Sets the model's e member to a clone of the model itself.
      model.e = model.Clone();
    }
  }

  public static class DebugUserBattleModelExtensions{
    [Conditional("UNITY_EDITOR")]
    [Conditional("DEBUG_BATTLE_TUTORIAL")]
    public static void DebugSetTutorial( this UserBattleModel model ){
      // Replaces any tutorial list the model already had with two fixed sample tutorials, id 1
      // first and id 2 second.
      model.tutorials = new List<BattleTutorialModel>();
      model.tutorials.Add( CreateBattleTutorialModel() );
      model.tutorials.Add( CreateBattleTutorialModel2() );
    }

    /// <summary>
    /// Sample tutorial with six placeholder messages and an image list of four entries, two of
    /// which are empty strings.
    /// </summary>
    private static BattleTutorialModel CreateBattleTutorialModel(){
      BattleTutorialModel model = new BattleTutorialModel();
      model.showPoint = 3;
      model.id        = 1;
      model.msg       = new List<string>{ "1", "2", "3", "4", "5", "6" };
      model.imgPath   = new List<string>{ "battle_help_00_00", string.Empty, string.Empty, "battle_help_01_00" };
      return model;
    }
    private static BattleTutorialModel CreateBattleTutorialModel2(){
      BattleTutorialModel model = new BattleTutorialModel();
      model.showPoint = 2;
      model.id        = 2;
      model.msg       = new List<string>{ "1", "2", "3", "4", "5", "6" };
      model.imgPath   = new List<string>{ "battle_help_02_00", string.Empty, string.Empty, "battle_help_03_00", string.Empty };
      return model;
    }
  }
}
