/*
 * Builds hidden quest routes from a UIQuestHidenRootParam. For each entry it loads a piece prefab
 * and places one copy per listed position under a new parent, storing the copies under the key
 * RootName + PrefabName. OpenRoot reveals a stored route by tweening each piece's quads with
 * staggered starts and an optional particle. DestroyRoot removes a route by destroying its parent.
 * SetRootObjects must run first so the other calls find their pieces, and all of them do nothing
 * when no param is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class QuestHidenRoot : MonoBehaviour 
{
	#region define
	#endregion

	#region event
	#endregion
	
	#region delegate
	#endregion
		
	#region public param
	#endregion

	#region protected param
	#endregion

	#region priave param
	#endregion

	#region member

	[SerializeField]
	private UIQuestHidenRootParam m_CurrentRootParam;

	/// <summary>
	/// Extra start delay added per piece when opening with a positive time, so the pieces appear
	/// one after another.
	/// </summary>
	float m_OpenSpanSec = 0.1f;

	/// <summary>
	/// Route pieces keyed by RootName + PrefabName; the pieces in each list share one parent
	/// object.
	/// </summary>
	Dictionary<string, List<GameObject>> m_PieceList = new Dictionary<string, List<GameObject>>();

	public UIQuestHidenRootParam CurrentRootParam
	{
		get { return m_CurrentRootParam; }
		set { m_CurrentRootParam = value;}
	}

	/// <summary>
	/// Template cloned onto each piece as it starts opening; null opens without particles.
	/// </summary>
	GameObject m_OpenParticle;
	#endregion
	#region UnityMethod
	void Start () 
	{
		
	}
	
	void Update ()
	{
		// Test hook: in the scene named MapTest, the Fire2 button rebuilds all routes and opens
		// them in order.
		if (Application.loadedLevelName.Equals("MapTest") && Input.GetButtonDown("Fire2"))
		{
            DestroyRootAll();
            SetRootObjects(null);

			// OpenRoot invokes its callback while setting up its first piece, so Open(id + 1) runs
			// at once. The chain walks consecutive indices until one is out of range, has no
			// prefab, has no stored route, or has no pieces.
			Action<int> Open = null;
			Open = delegate(int id)
			{
				OpenRoot(id, 0.5f, delegate()
				{
					Open(id + 1);
				});
			};

			Open(0);
		}
	}
	#endregion

	#region Method

    public void SetRootObjects(GameObject openParticle)
    {
        if (CurrentRootParam == null)
        {
            return;
        }

        // Stored before building so OpenRoot can clone it later.
        m_OpenParticle = openParticle;

        // Pieces from an earlier build are destroyed and the map is emptied before rebuilding.
        if (m_PieceList.Count > 0)
        {
            Dictionary<string, List<GameObject>>.KeyCollection keys = m_PieceList.Keys;

            foreach (string key in keys)
            {
                List<GameObject> roots = new List<GameObject>();

                if (m_PieceList.TryGetValue(key, out roots))
                {
                    roots.ForEach(delegate(GameObject piece)
                    {
                        if (piece != null)
                        {
                            Destroy(piece);
                        }
                    });
                }
            }

            m_PieceList.Clear();
        }

        foreach (var parts in CurrentRootParam.HidenRootList)
        {
            if (string.IsNullOrEmpty(parts.PrefabName))
            {
                continue;
            }

            // Entries with no prefab name, or whose prefab isn't found under Prefabs/UI/Quest, get
            // no route.
            GameObject pieceRoot = Resources.Load<GameObject>("Prefabs/UI/Quest/" + parts.PrefabName);

            if (pieceRoot != null)
            {
                // One parent per entry, placed at RootBasePos, lets DestroyRoot remove the whole
                // route in one step.
                GameObject rootBase = new GameObject("Hiden_" + parts.RootName);
                rootBase.transform.parent = this.transform;
                rootBase.transform.ClearLocal();
                rootBase.transform.localPosition = parts.RootBasePos;

                string hash = parts.RootName + parts.PrefabName;

                List<GameObject> rootList = new List<GameObject>();
                if (!m_PieceList.TryGetValue(hash, out rootList))
                {
                    rootList = new List<GameObject>();
                }

                foreach (var pos in parts.RootPosList)
                {
                    GameObject oneRoot = Instantiate(pieceRoot) as GameObject;
                    if (oneRoot == null)
                    {
                        // A failed copy stops the remaining positions of this route.
                        break;
                    }

                    Transform trans = oneRoot.transform;

                    // Names follow placement order: RootPiece_00, RootPiece_01 and so on.
                    trans.name = "RootPiece_" + rootList.Count.ToString("D2");

                    trans.parent = rootBase.transform;

                    trans.ClearLocal();
                    trans.localPosition = pos;
                    // Each piece is tilted about x only, by the entry's PieceLocalRotateX.
                    trans.localRotation = Quaternion.Euler(parts.PieceLocalRotateX, 0f, 0f);

                    rootList.Add(oneRoot);
                }

                m_PieceList.Add(hash, rootList);
            }
        }
    }

    public void DestroyRoot(int idx)
    {
        if (CurrentRootParam == null)
        {
            return;
        }

        // Out-of-range indices, entries without a prefab name and routes that were never built are
        // ignored.
        if (idx < 0 || idx >= CurrentRootParam.HidenRootList.Count)
        {
            return;
        }

        UIQuestHidenRootParam.HidenRoot root = CurrentRootParam.HidenRootList[idx];

        if (string.IsNullOrEmpty(root.PrefabName))
        {
            return;
        }

        string hash = root.RootName + root.PrefabName;

        List<GameObject> roots = null;

        if(!m_PieceList.TryGetValue(hash, out roots))
        {
            return;
        }

        // All pieces share one parent, so destroying it removes the whole route; an empty route
        // list has no parent to reach and is only removed.
        GameObject parentObj = roots.Count > 0 ? roots[0].transform.parent.gameObject : null;

        if (parentObj != null)
        {
            Destroy(parentObj);
        }

        m_PieceList.Remove(hash);

        roots = null;
    }

    public void DestroyRootAll()
    {
        if (CurrentRootParam == null)
        {
            return;
        }

        for (int idx = 0; idx < CurrentRootParam.HidenRootList.Count; ++idx )
        {
            // Goes by index over the param list, so only routes built from the current param are
            // found.
            DestroyRoot(idx);
        }
    }

    public void OpenRoot(int idx, float time, Action callback)
    {
        if (CurrentRootParam == null)
        {
            return;
        }

        if (idx < 0 || idx >= CurrentRootParam.HidenRootList.Count)
        {
            return;
        }

        UIQuestHidenRootParam.HidenRoot root = CurrentRootParam.HidenRootList[idx];

        if (string.IsNullOrEmpty(root.PrefabName))
        {
            return;
        }

        string hash = root.RootName + root.PrefabName;

        List<GameObject> roots = null;

        if (!m_PieceList.TryGetValue(hash, out roots))
        {
            return;
        }

        // Grows by m_OpenSpanSec per piece when time is positive: with 0.1 s, the first piece
        // starts at once and the third after 0.2 s.
        float delay = 0f;

		roots.ForEach(delegate(GameObject piece)
		{
            // Looks for children named Quad and Quad_road; a missing Quad_road only skips the road
            // scaling.
            Transform quad = piece.transform.FindChild("Quad");
            Transform quad_road = piece.transform.FindChild("Quad_road");
            Renderer quad_rndr = null;

            if (quad != null)
            {
                quad_rndr = quad.renderer;
            }

            // At value 0 the quad is 300 wide and opaque and the road has no size. At 1 the quad
            // is 600 wide and fully transparent, and the road is 50. The clamp keeps alpha from
            // going below 0.
            Action<float> AppearRootPoint = delegate(float value)
            {
                quad.localScale = new Vector3(300f * (1 + value), 300f * (1 + value), 1f);
                Color color = quad_rndr.material.color;
                color.a =  1 - value;
                if (color.a < 0)
                {
                    color.a = 0;
                }
                quad_rndr.material.color = color;

                if (quad_road != null)
                {
                    quad_road.localScale = new Vector3(50f * value, 50f * value, 1f);
                }
            };

            // A time of zero or less shows the finished state at once, with no tween or particle.
            if (time <= 0)
            {
                AppearRootPoint(1f);
            }
            else
            {
                iTween.ValueTo(
                    piece,
                    iTween.Hash(
                        "from", 0f,
                        "to", 1f,
                        "time", time,
                        "delay", delay,
                        "onstart", (Action)delegate()
                        {
                            // The particle is created when the piece's tween starts, after its
                            // delay, and is parented to the piece.
                            if (m_OpenParticle != null)
                            {
                                GameObject particle = Instantiate(m_OpenParticle) as GameObject;

                                if (particle != null)
                                {
                                    particle.SetActive(true);
                                    Transform particleTrans = particle.transform;
                                    particleTrans.parent = piece.transform;
                                    particleTrans.localPosition = Vector3.zero;
                                }
                            }
                        },
                        "onupdate", (Action<float>)delegate(float value)
                        {
                            AppearRootPoint(value);
                        }
                    ));
            }

            if (time > 0f)
            {
                delay += m_OpenSpanSec;
            }

            // The callback is invoked once, during the first piece's setup and before any tween
            // finishes. Clearing it keeps later pieces from firing it again, and a route with no
            // pieces never invokes it.
            if (callback != null)
            {
                callback.Invoke();
                callback = null;
            }
		});

    }
	#endregion
}
