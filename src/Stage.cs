/*
 * Loads the battle map and one wall per phase, places them under this Singleton<Stage> subclass,
 * and switches which wall is shown as phases change. It also supplies XZ geometry that pushes
 * positions back inside the active wall and the camera back inside the map sphere. SetUpStage, or
 * its tutorial branch, builds a load list from battle data; the ResourceManager callback then
 * instantiates the map, fixes shaders, hides barriers, creates the walls and sets the lightmap
 * before calling onComplete. ApplyCurrentPhaseWall, the clamp methods and SetActiveStage read
 * state that this callback fills in, so they depend on it having run.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class Stage : Singleton<Stage> 
{
	/// <summary>
	/// Copied from battle data during setup and read by ClampCameraPosition; a radius of zero or
	/// less turns camera clamping off.
	/// </summary>
	private	Sphere	m_MapSphere;
	public GameObject MapObject	{ get; private set; }
	
	public GameObject WallObject { get; private set; }
	/// <summary>
	/// Holds one wall instance per entry of the phase list, in the same order, so each PhaseData's
	/// Wall.Index points into it.
	/// </summary>
	private List<GameObject> WallObjectArray;
	public BoxCollider[]	wallCollider	 = new BoxCollider[4];
    private LightMapController lightMapCtrl;

    // Reimplement shader
    public static readonly string  OPTIMIZED_TERRAIN_SHADING 		= "Brarovik/OptimizedTerrainUnlit";
    public static readonly string  OPTIMIZED_TERRAIN_SHADING_ALPHA	= "Brarovik/OptimizedTerrainUnlitAlpha";
    public static readonly string  UNLIT_TEXTURE 					= "Unlit/Texture";
	public static readonly string  PARTICLES_ALPHA_BLENDED_PREMULTIPLY 	= "Particles/Alpha Blended Premultiply";
	
	public MapParameter	mapParam;
	
	private GameObject stageobject_root = null;
	/// <summary>
	/// Holds the outlook child of the current wall that was active when that wall was chosen. It is
	/// null if neither child was active, and SetActiveStage then leaves the wall's look alone.
	/// </summary>
	private GameObject wallobject_outlook = null;
	
	
	protected override void Initialize()
    {
        // The LightMapController must be on the same GameObject, because the setup callback calls
        // it without a null check.
        this.lightMapCtrl = base.GetComponent<LightMapController>();
    }
	
	public void SetUpStage(System.Action onComplete)
	{
		// The first battle takes the tutorial branch, which runs the same steps plus a debug log
		// line.
		if(DataTransferManager.I.IsFirstBattle)
		{
			SetUpStageForTutorial(onComplete);
			return;
		}

		string mapPath		 = BattleManager.I.BattleData.MapPath;
		int	   mapVersion	 = BattleManager.I.BattleData.MapVersion;
		m_MapSphere			 = BattleManager.I.BattleData.MapSphere;
		
		// フェーズのマップをリストに全てぶち込む
		List<PhaseData>		phaseDataList = new List<PhaseData> ();
		
		// Each extra phase is listed right after its parent. Every wall used by any phase is
		// therefore loaded and gets its own index below.
		foreach(PhaseData phaseData in BattleManager.I.BattleData.Phases)
		{
			phaseDataList.Add(phaseData);
			
			if(null != phaseData.ExtraPhaseData)
			{
				phaseDataList.Add(phaseData.ExtraPhaseData);
			}
		}
		
		// 素材のロード
		List<LoadCommand>	loadCommands = new List<LoadCommand> ();

		loadCommands.Add(new LoadCommand(mapPath, mapVersion));	// ステージ

		List<KeyValuePair<string, int>>		wallPathPairs	 = new List<KeyValuePair<string, int>> ();
		
		// Walls are deduplicated by path, keeping the highest version. For example, ("A",1),
		// ("B",1), then ("A",3) ends as ("B",1), ("A",3); a later ("A",2) is ignored.
		foreach(PhaseData pd in phaseDataList)
		{
			KeyValuePair<string, int>	newWallPair = new KeyValuePair<string, int>(pd.Wall.Path, pd.Wall.Version);
			
			// 同じ壁が既にリストに入っているなら新しいものを入れるかどうか判定
			bool					 collisionFlag	 = false;
			for(int i=0; i<wallPathPairs.Count; ++i)
			{
				KeyValuePair<string, int>	oldWallPair = wallPathPairs[i];
				if(oldWallPair.Key == newWallPair.Key)
				{
					// バージョンが新しいなら入れ替え
					if(oldWallPair.Value < newWallPair.Value)
					{
                        // Removing and re-adding moves the newer pair to the end of the list,
                        // which changes only the load order.
                        wallPathPairs.Remove(oldWallPair);      // 壁プレハブをBundleから2回ロードしようとするとエラー吐くので予防
						wallPathPairs.Add(newWallPair);
					}
					collisionFlag = true;
					break;
				}
			}
			if(!collisionFlag)
			{
                wallPathPairs.Add(newWallPair);
			}
		}
		foreach(KeyValuePair<string, int> wp in wallPathPairs)
		{
			loadCommands.Add(new LoadCommand(wp.Key, wp.Value));
		}
		
		// ロード後の処理
		ResourceManager.I.Load(loadCommands,
		                       delegate(Dictionary<string, ResourceHolder> holders)
		{
    		// ステージ（地形・障害物）
    		GameObject stage_root = Instantiate(holders[mapPath].Resource) as GameObject;
			
			// MapObject must be set before SetLayer runs, because SetLayer reads it through
			// Stage.I.
			MapObject = stage_root;
			SetLayer ();
			
    		stage_root.transform.parent	 = transform;
			
			stageobject_root = stage_root;
			
			//MapParameterの取得
			mapParam = transform.GetComponentInChildren<MapParameter>();
    		
    		// シェーダの再実装
    		ReimplementShader(stage_root);
    		
    		// 壁とマテリアル
    		List<GameObject> barriers = _GetBarriers ();  // マテリアルを取得するために、一旦今ロードしてしまう
            // A material asset named after the map with "_wall" is preferred. Otherwise the first
            // board material under the barriers is used; if neither exists, _SetupWall hides the
            // default outlook.
            Material         wallMat  = holders[mapPath].GetAssetByName(mapPath + "_wall") as Material;
            if(null == wallMat)
            {
                wallMat = _GetFirstBarrierMaterial(barriers);
            }
			
		
			// Barriers are hidden only after their material has been taken, because the walls keep
			// using that material.
			foreach(GameObject barrier in barriers)
			{
				barrier.SetActive(false);
			}
			
			WallObjectArray =  new List<GameObject>();
			int index = 0;
			// Each phase gets its own instance even when several phases share a prefab. Wall.Index
			// is written in this same order, so it matches the position in WallObjectArray.
			foreach(PhaseData phaseData in phaseDataList)
			{
				// 指定されたマップがロードされている
				Object w = holders[phaseData.Wall.Path].Resource;
				GameObject wall = _SetupWall(w, wallMat,
				                             phaseData.Wall.LocalPosition, phaseData.Wall.LocalRotation, phaseData.Wall.LocalScale, true);
				
				// All walls start hidden; ApplyCurrentPhaseWall then shows only the one for the
				// current phase.
				wall.SetActive( false );
				
				WallObjectArray.Add( wall );
				
				phaseData.Wall.Index = index;
				index++;	
			}
			
			ApplyCurrentPhaseWall ();
			
            // If the map bundle contains a far lightmap texture, a copy of it is used; otherwise
            // UpdateLightmap runs with no argument.
            var lightMapTex = holders[mapPath].GetAssetByName(mapPath + "_LightmapFar-0");
            if (lightMapTex != null)
            {
                Debug.Log("Load LightMap:" + lightMapTex.name);
                this.lightMapCtrl.UpdateLightmap(Object.Instantiate(lightMapTex) as Texture2D);
            }
            else
            {
                this.lightMapCtrl.UpdateLightmap();
            }
    		// onComplete runs at the end of the load callback, after the walls and the lightmap
    		// are in place.
    		onComplete();
		},null ,null);
	}
	
	/// <summary>
	/// Does the same steps as SetUpStage apart from the extra log line, so a change to one usually
	/// belongs in the other too.
	/// </summary>
	private void SetUpStageForTutorial(System.Action onComplete)
	{
		string mapPath		 = BattleManager.I.BattleData.MapPath;
		int	   mapVersion	 = BattleManager.I.BattleData.MapVersion;
		m_MapSphere			 = BattleManager.I.BattleData.MapSphere;
		
		Debug.Log("[Tutorial:g]" +  mapPath + "  " + mapVersion + "  ");
		
		// フェーズのマップをリストに全てぶち込む
		List<PhaseData>		phaseDataList = new List<PhaseData> ();
		
		foreach(PhaseData phaseData in BattleManager.I.BattleData.Phases)
		{
			phaseDataList.Add(phaseData);
			
			if(null != phaseData.ExtraPhaseData)
			{
				phaseDataList.Add(phaseData.ExtraPhaseData);
			}
		}
		
		// 素材のロード
		List<LoadCommand>	loadCommands = new List<LoadCommand> ();

		loadCommands.Add(new LoadCommand(mapPath, mapVersion));	// ステージ

		List<KeyValuePair<string, int>>		wallPathPairs	 = new List<KeyValuePair<string, int>> ();
		
		foreach(PhaseData pd in phaseDataList)
		{
			KeyValuePair<string, int>	newWallPair = new KeyValuePair<string, int>(pd.Wall.Path, pd.Wall.Version);
			
			// 同じ壁が既にリストに入っているなら新しいものを入れるかどうか判定
			bool					 collisionFlag	 = false;
			for(int i=0; i<wallPathPairs.Count; ++i)
			{
				KeyValuePair<string, int>	oldWallPair = wallPathPairs[i];
				if(oldWallPair.Key == newWallPair.Key)
				{
					// バージョンが新しいなら入れ替え
					if(oldWallPair.Value < newWallPair.Value)
					{
                        wallPathPairs.Remove(oldWallPair);      // 壁プレハブをBundleから2回ロードしようとするとエラー吐くので予防
						wallPathPairs.Add(newWallPair);
					}
					collisionFlag = true;
					break;
				}
			}
			if(!collisionFlag)
			{
                wallPathPairs.Add(newWallPair);
			}
		}
		foreach(KeyValuePair<string, int> wp in wallPathPairs)
		{
			loadCommands.Add(new LoadCommand(wp.Key, wp.Value));
		}
		
		// ロード後の処理
		ResourceManager.I.Load(loadCommands,
		                       delegate(Dictionary<string, ResourceHolder> holders)
		{
    		// ステージ（地形・障害物）
    		GameObject stage_root = Instantiate(holders[mapPath].Resource) as GameObject;
			
			MapObject = stage_root;
			SetLayer ();
			
    		stage_root.transform.parent	 = transform;
			
			stageobject_root = stage_root;
			
			//MapParameterの取得
			mapParam = transform.GetComponentInChildren<MapParameter>();
    		
    		// シェーダの再実装
    		ReimplementShader(stage_root);
    		
    		// 壁とマテリアル
    		List<GameObject> barriers = _GetBarriers ();  // マテリアルを取得するために、一旦今ロードしてしまう
            Material         wallMat  = holders[mapPath].GetAssetByName(mapPath + "_wall") as Material;
            if(null == wallMat)
            {
                wallMat = _GetFirstBarrierMaterial(barriers);
            }
			
		
			foreach(GameObject barrier in barriers)
			{
				barrier.SetActive(false);
			}
			
			WallObjectArray =  new List<GameObject>();
			int index = 0;
			foreach(PhaseData phaseData in phaseDataList)
			{
				// 指定されたマップがロードされている
				Object w = holders[phaseData.Wall.Path].Resource;
				GameObject wall = _SetupWall(w, wallMat,
				                             phaseData.Wall.LocalPosition, phaseData.Wall.LocalRotation, phaseData.Wall.LocalScale, true);
				
				wall.SetActive( false );
				
				WallObjectArray.Add( wall );
				
				phaseData.Wall.Index = index;
				index++;	
			}
			
			ApplyCurrentPhaseWall ();
			
            var lightMapTex = holders[mapPath].GetAssetByName(mapPath + "_LightmapFar-0");
            if (lightMapTex != null)
            {
                Debug.Log("Load LightMap:" + lightMapTex.name);
                this.lightMapCtrl.UpdateLightmap(Object.Instantiate(lightMapTex) as Texture2D);
            }
            else
            {
                this.lightMapCtrl.UpdateLightmap();
            }
    		onComplete();			
		},null ,null);		
	}
	
	
	/// <summary>
	/// An index past the end of the list falls back to the first wall, and reselecting the current
	/// wall does nothing. On a change, the old wall is hidden and the new one shown, and the active
	/// outlook is remembered for SetActiveStage. Both DefaultOutlook and ExtendedOutlook children
	/// must exist, because .gameObject is read on each lookup.
	/// </summary>
	public void ApplyCurrentPhaseWall ()
	{
		int index =  BattleManager.I.CurrentPhaseData.Wall.Index;
		if ( WallObjectArray.Count <= index )
		{
			index = 0;
		}
		
		if( WallObject != WallObjectArray[index] )
		{
			if( null != WallObject )
			{
				WallObject.SetActive( false );
			}
			
			WallObject =  WallObjectArray[index];
			WallObject.SetActive( true );
			
			GameObject outlook_default = WallObject.transform.FindChild("DefaultOutlook").gameObject;
			GameObject outlook_extended = WallObject.transform.FindChild("ExtendedOutlook").gameObject;
			
			if( outlook_default.activeSelf == true ){
				wallobject_outlook = outlook_default;
			}
			else if( outlook_extended.activeSelf == true ){
				wallobject_outlook = outlook_extended;
			}
			else{
				wallobject_outlook = null;
			}
		}
	}
	
	/// <summary>
	/// Returns only direct children of the map whose name contains "barrier"; deeper matches are
	/// ignored.
	/// </summary>
	private List<GameObject> _GetBarriers()
	{
		List<GameObject> barriers = new List<GameObject> ();
		
		List<Transform>	 childTfs = new List<Transform> ();
		for(int i=0; i<MapObject.transform.childCount; ++i)
		{
			childTfs.Add(MapObject.transform.GetChild(i));
		}
		foreach(Transform tf in childTfs)
		{
			if(tf.name.Contains("barrier"))
			{
				barriers.Add(tf.gameObject);
			}
		}
		
		return barriers;
	}

    /// <summary>
    /// Searches each barrier, itself included, for transforms whose name contains "board" and takes
    /// the first renderer material. Its texture coordinates are scaled by 0.2 first, so the texture
    /// spans five times the area. Returns null when nothing matches.
    /// </summary>
    private Material _GetFirstBarrierMaterial(List<GameObject> barriers) // 複数barrierを配置してマテリアルが違っても、固定で一番最初のを返す
    {
        foreach(GameObject barrier in barriers)
        {
            List<Transform> children = barrier.GetComponentsInChildren<Transform>().Where(t => t.name.Contains("board")).ToList();
            foreach(Transform child in children)
            {
                if(null != child.gameObject.renderer)
                {
                    Material mat = child.gameObject.renderer.material;
                    if(null != mat)
                    {
						mat.mainTextureScale = new Vector2(0.2f, 0.2f);
                        return mat;
                    }
                }
            }
        }
        return null;
    }
	
	/// <summary>
	/// Places the wall on the XZ plane: the Vector2 x maps to X and y maps to Z for position and
	/// scale, the Y scale stays 1, and rotation is in degrees about Y. For example, position (3, 4)
	/// with rotation 90 puts the wall at local (3, 0, 4), turned a quarter turn.
	/// </summary>
	private GameObject _SetupWall(Object wallPrefab, Material wallMaterial, Vector2 localPosition, float localRotation, Vector2 localScale, bool reimplementShader)
	{
		GameObject wall_clone = Instantiate(wallPrefab) as GameObject;
		
		Transform wall_tf = wall_clone.transform;
		wall_tf.parent 		= transform;
		wall_tf.localPosition 	= new Vector3(localPosition.x, 0.0f, localPosition.y);
		wall_tf.localRotation 	= Quaternion.Euler(0.0f, localRotation, 0.0f);
		wall_tf.localScale		= new Vector3(localScale.x, 1.0f, localScale.y);
		
		var outlook_default = wall_clone.transform.FindChild("DefaultOutlook").gameObject;
		var outlook_extended = wall_clone.transform.FindChild("ExtendedOutlook").gameObject;
        
		// An ExtendedOutlook that has children replaces the default outlook and keeps its own
		// materials. Otherwise the default outlook takes the map's wall material; with no material
		// it is hidden as well, leaving no outlook active.
		if(0 < outlook_extended.transform.childCount)
		{
			outlook_default.SetActive(false);
        }
		else
		{
			outlook_extended.SetActive(false);
			
			if(null != wallMaterial)
			{
				foreach (var renderer in outlook_default.GetComponentsInChildren<Renderer>())
				{
					renderer.material = wallMaterial;
				}
			}
			else
			{
				Debug.Log("WallMaterial not found. map = " + MapObject.name + " : wall = " + wall_clone.name);
				outlook_default.SetActive(false);
			}
		}
        if (reimplementShader)
        {
            ReimplementShader(wall_clone);
        }
		return wall_clone;
	}
	
	// シェーダ変換
	void ReimplementShader(GameObject clone)
	{
		// Each matching material gets its shader looked up again under the same name; materials
		// using any other shader are left as they are. Particle materials are handled in a
		// separate pass, where null entries are skipped.
		Shader optimized_terrain_shading 		= Shader.Find(OPTIMIZED_TERRAIN_SHADING);
		Shader optimized_terrain_shading_alpha	= Shader.Find(OPTIMIZED_TERRAIN_SHADING_ALPHA);
        Shader unlit_texture = Shader.Find(UNLIT_TEXTURE);
		Shader particles_alpha 					= Shader.Find(PARTICLES_ALPHA_BLENDED_PREMULTIPLY);
		
		foreach(MeshRenderer MR in clone.transform.GetComponentsInChildren<MeshRenderer>())
		{
			foreach(Material material in MR.sharedMaterials)
			{
				if (material.shader.name == OPTIMIZED_TERRAIN_SHADING)
				{
					material.shader = optimized_terrain_shading;
				}
				else if (material.shader.name == OPTIMIZED_TERRAIN_SHADING_ALPHA)
				{
					material.shader = optimized_terrain_shading_alpha;
				}
                else if (material.shader.name == UNLIT_TEXTURE)
                {
                    material.shader = unlit_texture;
                }
			}
		}
		
		foreach (ParticleSystem ps in clone.transform.GetComponentsInChildren<ParticleSystem>())
		{
			foreach (Material ps_material in ps.renderer.sharedMaterials)
			{
				if (ps_material == null) continue;
				
				if (ps_material.shader.name == PARTICLES_ALPHA_BLENDED_PREMULTIPLY)
				{
					ps_material.shader = particles_alpha;
				}
			}
		}
	}
	
	// 折れ壁を追加した壁ポリゴン取得
	public Vector3[] CalculateFoldWallPoints(float foldLength = 0.0f)
	{
		// マージンを計算して折れ壁ポリゴンにする
		var wallMatrix = WallObject.transform.localToWorldMatrix;
		// Reads the active wall's MeshCollider mesh as pairs of vertices and takes every even
		// vertex as a polygon corner, so there are half as many points as vertices. The last
		// corner's next point wraps around to vertex 0.
		Mesh wallMesh = WallObject.GetComponentInChildren<MeshCollider>().sharedMesh;
		
		var normals = wallMesh.normals;
		var vertices = wallMesh.vertices;
		
		Vector3[] wallPoints = new Vector3[vertices.Length / 2];
		for (int i = 0; i < vertices.Length; i += 2) {
			// ワールド座標に変換
			var current_pos = wallMatrix.MultiplyPoint(vertices[(i + 0) % vertices.Length]);
			var next_pos = wallMatrix.MultiplyPoint(vertices[(i + 2) % vertices.Length]);
			var current_normal = wallMatrix.MultiplyVector(normals[(i + 0) % normals.Length]);
			var direction = (next_pos - current_pos).normalized;
			
			var angle = Vector3.Angle(direction, current_normal);
			// Each corner moves along its normal by foldLength / sin(angle between that normal and
			// the edge to the next corner). For example, foldLength 1 at 90° moves 1 unit, and at
			// 30° moves 2 units; the default foldLength of 0 leaves corners where they are.
			var length = foldLength / Mathf.Sin(angle * Mathf.Deg2Rad);
			
			wallPoints[i / 2] = current_pos + (current_normal * length);
			// The point is flattened to y = 0, because the tests that use it compare only X and Z.
			wallPoints[i / 2].y = 0.0f;
		}
		
		return wallPoints;
	}

	// 指定した点が多角形の内部にあるか判定
	public bool IsInnerPointXZ(Vector3 point, Vector3[] polygonPoints)
	{
		// Casts a ray from the point toward +X and counts the edges it crosses; an odd count means
		// inside, and an empty array gives false. The half-open z test counts a vertex at the
		// point's z once. For example, the square (0,0),(2,0),(2,2),(0,2) in XZ with point (1,1)
		// crosses only the x = 2 edge, so the result is true.
		int crossCount = 0;
		for (var i = 0; i < polygonPoints.Length; i++) {
			var orig = polygonPoints[(i + 0) % polygonPoints.Length];
			var dest = polygonPoints[(i + 1) % polygonPoints.Length];
			
			// 点が z 軸の間にあるか判定 
			if((orig.z <= point.z && dest.z > point.z) || (orig.z > point.z && dest.z <= point.z)) {
				
				// 点からx軸に平行に伸ばした半直線が辺（ p(1)p(2) ）と交差するか判定
				float vt = ( point.z - orig.z ) / ( dest.z - orig.z );
				float x = orig.x + vt * (dest.x - orig.x);
				if(point.x < x) crossCount++;
			}
		}
		return 0 == crossCount % 2 ? false : true;
	}
	
	// 壁の一番近い部分までのベクトルを計算
	public Vector3 CalculatePointToPolygonEdge(Vector3 point, Vector3[] polygonPoints)
	{
		// Returns the vector from the point to the nearest spot on the polygon outline, or zero
		// for an empty array. For each edge, the angles at its two ends decide whether that spot
		// lies inside the edge or at one of its ends.
		float shortestDistance = float.MaxValue;
		Vector3 shortestVector = Vector3.zero;
		
		for (var i = 0; i < polygonPoints.Length; i++) {
			var orig = polygonPoints[(i + 0) % polygonPoints.Length];
			var dest = polygonPoints[(i + 1) % polygonPoints.Length];
			var origToPoint = point - orig;
			var destToPoint = point - dest;
			var edgeVector = (dest - orig);
			
			var origTheta = Mathf.Acos(Vector3.Dot(origToPoint.normalized, edgeVector.normalized)) * Mathf.Rad2Deg;
			var destTheta = Mathf.Acos(Vector3.Dot(destToPoint.normalized, edgeVector.normalized)) * Mathf.Rad2Deg;
			
			// Here the projection falls within the edge. The double cross product points from the
			// point toward the edge line, and the 2D cross product divided by the edge length
			// gives the XZ distance.
			if(origTheta < 90.0f && destTheta > 90.0f) {
				var normal = Vector3.Cross(Vector3.Cross(origToPoint.normalized, edgeVector.normalized), edgeVector.normalized).normalized;
				var len = ((dest.x - orig.x) * (point.z - orig.z) - (dest.z - orig.z) * (point.x - orig.x)) / edgeVector.magnitude;
				len = Mathf.Abs(len);
				
				if(len < shortestDistance) {
					shortestDistance = len;
					shortestVector = normal * len;
				}
			}
			else if(origTheta >= 90.0f && destTheta > 90.0f) {
				// The point lies beyond orig, so orig is the nearest spot on this edge.
				var distVector = orig - point;
				var len = distVector.magnitude;
				if(len < shortestDistance) {
					shortestDistance = len;
					shortestVector = distVector;
				}
			}
			else {
				// In the remaining case, dest is the nearest spot on this edge.
				var distVector = dest - point;
				var len = distVector.magnitude;
				if(len < shortestDistance) {
					shortestDistance = len;
					shortestVector = distVector;
				}
			}
			
		}
		
		return shortestVector;
	}

	// 移動対象がステージの範囲外にいる場合は範囲内になるようにベクトルを調整して座標を返却
	public Vector3 ClampPosition(Vector3 position ,float radius)
	{
		// The polygon is built with the radius as the fold length, so an outside position is moved
		// onto the outline offset by that radius.
		var polygonPoints = CalculateFoldWallPoints (radius);
		if (IsInnerPointXZ (position, polygonPoints)) {
			return position;
		}
		var clampVector = CalculatePointToPolygonEdge(position, polygonPoints);
		return position + clampVector;
	}
	
	public bool TryClampCameraPosition(ref Vector3 position)
	{
		// Returns true, and overwrites position, only when clamping changed it.
		var clamp_position = ClampCameraPosition(position);
		if (clamp_position == position) {
			return false;
		}
		position = clamp_position;
		return true;
	}
	
	//通常カメラ視点専用過（あまりにステージの外側を見えすぎちゃうから）
	public Vector3 ClampCameraPosition(Vector3 position)
	{
		// 直桿でクランプ
		var sphere = m_MapSphere;
		// Pulls an outside point straight toward the center until it lies on the sphere's surface.
		// For example, center (0,0,0), radius 10 and position (20,0,0) give a distance of 20, a
		// move of 10 toward the center, and a result of (10,0,0).
		if (sphere.radius > 0.0f && !sphere.Contains(position)) {
			var distToCenter = Vector3.Distance(sphere.center, position);
			return position + (sphere.center - position).normalized * (distToCenter - sphere.radius);
		}
		return position;
	}
	
	public void SetActiveStage(bool isActive)
	{
		// Toggles the map and only the remembered outlook of the current wall; the wall object
		// itself stays active. Each one is skipped when unset.
		if( stageobject_root ){
			stageobject_root.SetActive( isActive );
		}
		if( wallobject_outlook ){
			wallobject_outlook.SetActive( isActive );
		}
	}
	
	/// <summary>
	/// Puts every "board" under a top-level "barrier" child on the Player layer.
	/// </summary>
	public void SetLayer()
	{
		// Reads MapObject through Stage.I, so MapObject must already be set there, as SetUpStage
		// does just before calling this.
		var map = Stage.I.MapObject;
		var childTfs = new List<Transform> ();
		for (var i = 0; i < map.transform.childCount; i++) {
			childTfs.Add (map.transform.GetChild (i));
		}
		foreach (var tf in childTfs) {
			if (tf.name.Contains ("barrier")) {
				var boards = tf.GetComponentsInChildren<Transform> ().Where (t => t.name.Contains ("board")).ToList ();
				foreach (var board in boards) {
					board.gameObject.SetLayer(LayerMaskDef.Player);
				}
			}
		}
	}
}
