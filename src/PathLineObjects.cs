/*
 * Builds a chain of segment objects between ordered child point transforms and keeps each segment
 * centred, stretched and rotated to span its two points. SetLines collects the children whose
 * names carry m_Suffix, an underscore and an integer, and sorts them by that integer. It then
 * destroys the old segments, clones m_ScalingObjct once per consecutive pair and calls UpdateLines
 * to lay them out. Update repeats the layout each frame only when m_IsUpdateAlways is set.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PathLineObjects : MonoBehaviour
{
	public List<Transform> m_PointList;
	public List<Transform> m_ScalingList = new List<Transform>();
	public bool m_IsUpdateAlways;
	public string m_Suffix = string.Empty;
	public Transform m_ScalingObjct;

	// Use this for initialization
	void Start()
	{
		SetLines();
	}
	
	// Update is called once per frame
	void Update()
	{
		if (m_IsUpdateAlways) {
			UpdateLines();
		}
	}

	private void SetLines()
	{
		if (m_PointList != null) {
			m_PointList.Clear();
			m_PointList = null;
		}
		m_PointList = new List<Transform>();
		foreach (Transform item in transform) {
			if (!item.name.Contains(m_Suffix)) {
				continue;
			}
			int pointIndex = 0;
			// With suffix "Pt", the name "Pt_3" parses to 3. Names whose remainder is not an
			// integer are skipped.
			if (!int.TryParse(item.name.Replace(m_Suffix + "_", string.Empty), out pointIndex)) {
				continue;
			}
			m_PointList.Add(item);
		}
		// Comparing the parsed indices puts "Pt_2" before "Pt_10", which plain name order would
		// not.
		m_PointList.Sort((Transform a, Transform b) => {
			return int.Parse(a.name.Replace(m_Suffix + "_", string.Empty)) - int.Parse(b.name.Replace(m_Suffix + "_", string.Empty));
		});
		if (m_ScalingList.Count > 0) {
			m_ScalingList.ForEach(delegate(Transform trans) {
				if (trans != null) {
					Destroy(trans.gameObject);
				}
			});
			m_ScalingList.Clear();
		}
		// N points give N-1 segments, each named after its two indices, for example Point_0001.
		for (int i = 0; i < m_PointList.Count - 1; i++) {
			Transform line = Instantiate(m_ScalingObjct) as Transform;
			line.parent = this.transform;
			line.name = "Point_" + i.ToString("D2") + (i + 1).ToString("D2");
			line.ClearLocal();
			line.localScale = new Vector3(40F, 40F, 10F);
			line.gameObject.SetActive(true);
			m_ScalingList.Add(line);
		}
		UpdateLines();
	}

	private void UpdateLines()
	{
		if (m_PointList == null || m_PointList.Count == 0) {
			return;
		}
		// Expects m_ScalingList to hold one entry per consecutive pair, as SetLines builds it.
		for (int i = 0; i < m_PointList.Count - 1; i++) {
			Transform point = m_PointList[i];
			Transform nextPoint = m_PointList[i + 1];
			Vector3 segment = nextPoint.position - point.position;
			// Each segment sits at the midpoint. Its Y scale and texture tiling grow with length,
			// so a 20-unit gap gives Y scale 200 and tiling 2.
			m_ScalingList[i].position = point.position + segment / 2f;
			m_ScalingList[i].localScale = new Vector3(40F, segment.magnitude * 10F, 1F);
			m_ScalingList[i].rotation = Quaternion.LookRotation(segment);
			// The length is carried on the Y scale, so a 90-degree X tilt is added after aiming Z
			// along the segment.
			m_ScalingList[i].rotation = Quaternion.Euler(m_ScalingList[i].eulerAngles + new Vector3(90F, 0F, 0F));
			m_ScalingList[i].renderer.material.mainTextureScale = new Vector2(1, segment.magnitude / 10);
		}
	}
}
