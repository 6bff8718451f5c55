/*
 * Keeps a stack of GUI layers so that only the top one takes input. Pushing a layer disables its
 * parent controller and the previous top, places the new layer in front and shows it. Popping
 * dismisses the top layer and reactivates the next one down, or the parent controller once the
 * stack is empty. SwitchLayer and ClearLayers are built from these two operations.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Layerのスタックを管理し、任意のLayer(GUIController)を
/// 有効にする。
/// 無効になったLayerは無効化される。
/// </summary>
public class LayerActivator : Singleton<LayerActivator>
{
	/// <summary>
	/// The top of the stack is the only layer with its controller enabled after each push or
	/// reactivating pop.
	/// </summary>
	private Stack<EX2D_GUILayer> layers = new Stack<EX2D_GUILayer>();

	protected override void Initialize() {}

	// Layer（GUIController）を積む
	public void PushLayer( EX2D_GUILayer layer, EX2D_GUIController parent ) {

		// 親オブジェクトへの登録
		layer.SetParentController( parent );

		// 親
		parent.ControllerEnabled = false;

		// 子
		EX2D_GUILayer before = null; // 前の
		// The previous top stays in the stack but stops receiving input.
		if( 0 < layers.Count ) {
			before = layers.Peek();
			before.ControllerEnabled = false;
		}

		// The depth is taken before the push, so each layer sits 20 units nearer than the one
		// below it. For example, with two layers already stacked, the new one gets z = -40.
		layer.gameObject.transform.localPosition = new Vector3( 0, 0, ZPosition );

		layers.Push( layer );

		layer.ControllerEnabled = true;
		layer.ShowLayer();
	}

	// 最前面のLayerを降ろす
	// reactivate: 前面にアライブであった同じLayerを再アライブするか否か
	// immediately: 演出なしですぐに破棄する
	public void PopLayer( bool reactivate = true, bool immediately = false ) {

		// レイヤーがスタックされていない場合
		if( 0 >= layers.Count ) {
			return;
		}

		EX2D_GUILayer layer = layers.Peek();
		if( immediately ) {
			layer.DismissLayerImmediately();
		} else {
			layer.DismissLayer(false);
		}
		// The layer is disabled and popped whether or not its dismissal has finished.
		layer.ControllerEnabled = false;
		layers.Pop();

		// When other layers remain, the next one down becomes active again, but only if reactivate
		// is true. Otherwise the popped layer's parent controller is re-enabled, and reactivated
		// as well when it is itself a layer.
		if (layers.Count > 0) {
			// 降ろしたレイヤーの親の登録を外す
			layer.SetParentController (null);

			//前面を有効に
			layer = layers.Peek();
			if( reactivate ) {
				layer.ControllerEnabled = true; // アライブ
				layer.ReactiveLayer();
			}
		}else{

			// Actiovator対象が無くなったので親を有効に
			layer.ParentGUIController.ControllerEnabled = true;
			if( layer.ParentGUIController as EX2D_GUILayer != null ){
				if( reactivate ) {
					( layer.ParentGUIController as EX2D_GUILayer ).ReactiveLayer();
				}
			}
			layer.SetParentController( null );
		}
	}

	public void SwitchLayer( EX2D_GUILayer layer, EX2D_GUIController parent ) {

		// Pops without reactivation, so the layer underneath never turns on before the new one is
		// pushed.
		PopLayer( false );
		PushLayer( layer, parent );
	}

	public void ClearLayers()
	{
		// Each pop is immediate and skips reactivation. When the last layer comes off, its parent
		// controller is still re-enabled.
		while( 0 < layers.Count ){
			PopLayer( false, true );
		}

		layers.Clear();
		Singleton<BlackSheet>.I.gameObject.SetActive( false );
	}

	/// <summary>
	/// A stack of 0, 1 or 2 layers gives a z of 0, -20 or -40.
	/// </summary>
	private int ZPosition {
		get{
			return layers.Count * -20;
		}
	}
}
