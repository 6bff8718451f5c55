/*
 * ScriptableObject holding a scene's ordered list of cuts and the action table that maps event
 * names to messages; CameraAnimePlayer reads the cuts by index.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CameraAnimeSceneData : ScriptableObject
{
	[SerializeField]
	public OrderingActionTable m_orderingActionTable;
	[SerializeField]
	public List<CameraAnimeCut> m_cameraAnimeList = new List<CameraAnimeCut>();

    public List<CameraAnimeCut> cameraAnimeList { get { return m_cameraAnimeList; } set { m_cameraAnimeList = value; } }				// カット一覧

	// シーンIDとデータの内容
	public CameraAnimeCut GetDataList( int id )
	{
		// An index at or past the end returns null, which is how CameraAnimePlayer detects that
		// the last cut has finished.
		if( id < m_cameraAnimeList.Count )
		{
			return m_cameraAnimeList[ id ];
		}
		return null;
	}

	public void CopyFrom(CameraAnimeSceneData src)
	{
		m_cameraAnimeList = src.cameraAnimeList;
		m_orderingActionTable = src.m_orderingActionTable;
	}
		
    // カットを追加
    public CameraAnimeCut AddDataList( string name )
    {
        CameraAnimeCut add = new CameraAnimeCut();
        add.m_name = name;
        m_cameraAnimeList.Add( add );

        return add;
    }
}
