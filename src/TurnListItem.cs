/*
 * One entry in a battle turn-order list, bound to a SpeedCounter. Initialize caches the transform
 * and sets the name, background and level label from the counter's owner, so it must run before
 * any other call. UpdateOrderNum runs on each reorder. It enables the button only during the
 * user's turn for characters other than the active player, and marks the item dirty when its place
 * in the order changes. Enemies show a thumbnail, and in the last phase they get red styling, with
 * BOSS shown for the phase's main monster.
 */
using UnityEngine;

public class TurnListItem : MonoBehaviour {

	[SerializeField] TextMesh nameText;
	[SerializeField] exSpriteFont turnNumber;
	[SerializeField] exSprite enemyThumb;
	[SerializeField] exSpriteBorder enemyBg;
	[SerializeField] exSpriteBorder friendBg;
	[SerializeField] EX2D_Button button;
	[SerializeField] exSpriteFont levelLabel;

	public SpeedCounter Atb { get; private set; }

	public Vector2 Size {
		get {
			var rect = friendBg.boundingRect;
			return new Vector2(rect.width, friendBg.boundingRect.height);
		}
	}
	public Transform CacheTrans { get; private set; }
	public Vector3 CacheLocalPosition {get; private set; }

	public int OrderNumber { get; private set; }

	/// <summary>
	/// Set by UpdateOrderNum when the order number changes; this class never clears it.
	/// </summary>
	public bool IsDirty { get; set; }

	public override string ToString() {
		return string.Format("TurnListItem(name = {0}, order = {1})", Atb.name, OrderNumber);
	}
	
	public void Initialize(SpeedCounter atb) {
		CacheTrans = transform;
		this.Atb = atb;
		UpdateName();
		UpdateBg();
		UpdateLevel();
	}
	
	public void UpdateOrderNum(int orderNumber) {
		
		// Disabled when the entry belongs to the active player or when it is not the user's turn.
		if (Singleton<BattleManager>.I.ActivePlayerId == Atb.Owner.Id || !Singleton<BattleManager>.I.IsUserTurn) {
			button.ButtonEnable = false;
		} else {
			button.ButtonEnable = true;
		}
		
		// Compared before assigning: a move from 3 to 2 sets IsDirty, while 3 again leaves it
		// unchanged.
		if (this.OrderNumber != orderNumber) {
			IsDirty = true;
		}
		
		this.OrderNumber = orderNumber;
		turnNumber.text = orderNumber.ToString();
		turnNumber.Commit();
		
		UpdateName();
	}
	
	private void UpdateName() {
		if (Atb.Owner.PlayerType == PLAYER_TYPE.ENEMY) {
			// Enemies show no name, only their thumbnail and level.
			nameText.text = string.Empty;
		} else {
			nameText.color = Color.white;
			nameText.text = Atb.Owner.Parameter.PlayerCharacterName;
		}
	}

	private void UpdateEnemySprite() {
		var thumb = Atb.Owner.GetThumbnail();
		// The sprite takes the texture's pixel size; without a thumbnail, the previous texture
		// stays.
		if (thumb != null) {
			enemyThumb.renderer.material.mainTexture = thumb;
			enemyThumb.width = thumb.width;
			enemyThumb.height = thumb.height;
			enemyThumb.Commit();
		}
	}

	private void UpdateBg() {
		// Both backgrounds are hidden first, so exactly one is active afterwards.
		enemyBg.gameObject.SetActive(false);
		friendBg.gameObject.SetActive(false);
		
		if (Atb.Owner.PlayerType == PLAYER_TYPE.ENEMY) {
			enemyBg.gameObject.SetActive(true);
			enemyThumb.gameObject.SetActive(true);
			UpdateEnemySprite();
		} else {
			friendBg.gameObject.SetActive(true);
		}
	}

	bool IsLastEnemy(){
		// The last phase is index Count - 1; in it, any owner whose type is not USER counts.
		if( Singleton<BattleManager>.I.CurrentPhaseId != ( Singleton<BattleManager>.I.BattleData.Phases.Count -1) ) return false;
		if( Atb.Owner.PlayerType == PLAYER_TYPE.USER ) return false;
		return true;
	}

	void SetLastEnemyEffect(){
		enemyBg.color = Color.red;
		enemyBg.Commit();
		
		levelLabel.botColor = Color.red;
		levelLabel.topColor = Color.red;
		levelLabel.Commit();
		
		// In the last phase, the phase's main monster shows BOSS and every other enemy shows
		// Lv???.
		if (Singleton<BattleManager>.I.CurrentPhaseData.MainMonster != Atb.Owner.CharacterType) {
			levelLabel.text = "Lv???";
			levelLabel.Commit();
		} else {
			levelLabel.text = "BOSS";
			levelLabel.Commit();
		}
	}
	
	public void UpdateCachePosition() {
		// A snapshot of the current local position, read back through CacheLocalPosition.
		CacheLocalPosition = CacheTrans.localPosition;
	}

	public void UpdateLevel() {
		
		if( IsLastEnemy() ){
			SetLastEnemyEffect();
		
		}else{
			if (Atb.Owner.PlayerType == PLAYER_TYPE.ENEMY) {
				// Enemies outside the last phase get white styling, so no red from
				// SetLastEnemyEffect remains.
				enemyBg.color = Color.white;
				enemyBg.Commit();
				
				levelLabel.botColor = Color.white;
				levelLabel.topColor = Color.white;
				levelLabel.Commit();
			}
			
			// Monsters show "Lv" plus their level (for example Lv12); friendly humans and
			// non-monster owners get an empty label.
			if (Atb.Owner.Parameter is MonsterParameter && Atb.Owner.characterType != CharacterType.FriendlyHuman) {
				var monster = (MonsterParameter)Atb.Owner.Parameter;
				levelLabel.text = "Lv" + monster.Level;
				levelLabel.Commit();
			}else{
				levelLabel.text = string.Empty;
				levelLabel.Commit();
			}
		}
	}

}
