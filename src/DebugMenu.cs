/*
 * Draws an immediate-mode debug panel. It shows a single ShowDebug button until clicked, then a
 * HideDebug button above one labelled row per flag, with a toggle or a slider in each row. Other
 * code reads the current flag values by name through GetFlag and GetValue.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugMenu : Singleton<DebugMenu> {
  bool                  show_menu                = false;
  public Vector2        Debug_Button_Pos         = new Vector2( 0, 0 );
  public Vector2        Debug_Button_Size        = new Vector2( 100, 20 );
  /// <summary>
  /// Rows are drawn in list order, and null entries are skipped without taking up a row.
  /// </summary>
  public List<Flag>     flags                    = new List<Flag>();

  public enum INTERFACE {
    CHECK_BOX,
    SLIDER,
    MAX_NUM
  }

  [System.Serializable]
  public class Flag {
    public INTERFACE      ui        = INTERFACE.CHECK_BOX;
    public string         name      = string.Empty;
    public int            val       = 0;
    public int            slider_min= 0;
    public int            slider_max= 100;
  }


  /// <summary>
  /// Linear search where the first matching name wins if names repeat. Only a value of exactly 1
  /// counts as true, so a slider flag at 2 reads false, and an unknown name gives false.
  /// </summary>
  public bool GetFlag( string name ) {
    foreach( var it in flags ) {
      if( it.name == name ) {
        return it.val == 1;
      }
    }
    return false;
  }

  /// <summary>
  /// Same first-match lookup. An unknown name returns 0, which looks the same as a flag stored at
  /// 0.
  /// </summary>
  public int GetValue( string name ) {
    foreach( var it in flags ) {
      if( it.name == name ) return it.val;
    }
    return 0;
  }

  void OnGUI() {
    // A negative depth draws this GUI above GUI scripts that have higher depth values.
    GUI.depth = -100;
    if( show_menu ) {
      if( GUI.Button( new Rect( 0, 0, Debug_Button_Size.x, Debug_Button_Size.y ), "HideDebug" ) ) {
        show_menu = false;
      }

      // The first row sits directly under the HideDebug button. Each row is one button-size tall,
      // with the label in the left cell and the control in the cell to its right. For example,
      // with size (100,20), row 0 is at y=20 and row 1 at y=40.
      Rect  rect  = new Rect( 0, 0 + Debug_Button_Size.y, Debug_Button_Size.x, Debug_Button_Size.y );

      for( int i = 0; i < flags.Count; ++i ) {
        if ( flags[ i ] == null) {
          continue;
        }

        GUI.Label( rect, flags[ i ].name );
        switch( flags[ i ].ui ) {
          case INTERFACE.CHECK_BOX:
            Rect  checkBoxRect = new Rect( rect.x + rect.width, rect.y, rect.width, rect.height );
            bool  check_box = GUI.Toggle  ( checkBoxRect, ( flags[ i ].val == 1 ? true : false ), "" );
            flags[ i ].val  = ( check_box == true ? 1 : 0 );
            break;
          case INTERFACE.SLIDER:
            Rect  sliderRect = new Rect( rect.x + rect.width, rect.y, rect.width, rect.height );
            // The cast truncates the slider's float, so 49.9 is stored as 49.
            flags[ i ].val  = ( int )GUI.HorizontalSlider( sliderRect, ( float )flags[ i ].val, ( float )flags[ i ].slider_min, ( float )flags[ i ].slider_max );
            break;
        }
        rect = new Rect( rect.x, rect.y + rect.height, rect.width, rect.height );
      }
    } else {
      if( GUI.Button( new Rect( Debug_Button_Pos.x, Debug_Button_Pos.y, Debug_Button_Size.x, Debug_Button_Size.y ), "ShowDebug" ) ) {
        show_menu = true;
      }
    }
  }

  protected override void Initialize() {
  }
}
