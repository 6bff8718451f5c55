// The start: the developer tools' scenes, which no scene of the game's table loads: the model
// viewer (the viewer, its skeleton with the character generator, the orbiting camera) and the stage
// editor (its root and systems). `dotnet run --project host -- ModelViewer` or `-- StageEditor`
// opens one; the viewer shows the models it kept from its last run (set here as a developer would
// type them), whose prefabs carry a skinned mesh each.
using UnityEngine;

public static class ToolScenes
{
	public static void ModelViewer()
	{
		SceneBuilder.Add("ResourceManager", "ResourceManager");
		SceneBuilder.AddEngine<Camera>("Camera").tag = "MainCamera";
		SceneBuilder.Add("Camera", "SSB_OrbitCameraController");
		SceneBuilder.AddEngine<Animator>("Skeleton");
		SceneBuilder.Add("Skeleton", "CharacterGenerator");
		SceneBuilder.Add("Skeleton", "WeaponControl");
		SceneBuilder.Add("ModelViewer", "SSB_ModelViewer", "skeleton", SceneBuilder.Add("Skeleton", "SSB_PlayerSkeleton"));
		foreach (string part in new[] { "head", "body" })
		{
			string model = part[0] + "_0001_m1";
			PlayerPrefs.SetString(part, model);
			Placeholder.Assets(() =>
			{
				var mesh = new GameObject("Mesh").AddComponent<SkinnedMeshRenderer>();
				mesh.transform.SetParent(((GameObject)Resources.Load(model)).transform, false);
				mesh.sharedMesh = new Mesh();
				mesh.sharedMaterials = new[] { new Material(Shader.Find("Diffuse")) };
			});
		}
		PlayerPrefs.SetString("weapon", "w_b_0001");
	}

	public static void StageEditor()
	{
		SceneBuilder.Add("StageEditor", "StageEditorSystems");
		SceneBuilder.Add("StageEditor/Root", "Stageeditor_Root");
	}
}
