using UnityEngine;

[System.Serializable]
public class EX2D_ScrollView_Parameter
{
	/// <summary>
	/// アイテム横幅
	/// </summary>
	public int m_ItemWidth = 90;
	
	/// <summary>
	/// アイテム高さ
	/// </summary>
	public int m_ItemHeight = 90;
	
	/// <summary>
	/// 上下のマージン
	/// </summary>
	public int m_MarginWidth = 15;
	
	/// <summary>
	/// 左右のマージン
	/// </summary>
	public int m_MarginHeight = 20;
	
	/// <summary>
	/// 先端のマージン
	/// </summary>
	public int m_HeadMargin = 20;
	
	/// <summary>
	/// 終端のマージン
	/// </summary>
	public int m_TailMargin = 80;
	
	/// <summary>
	/// 列数
	/// </summary>
	public int m_Line = 4;

	public Vector3 m_ScrollItemOffset = Vector3.zero;
	
	/// <summary>
	/// デフォルトのパラメータ
	/// </summary>
 	static public EX2D_ScrollView_Parameter NonTab_DefaultParam = new EX2D_ScrollView_Parameter();
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public EX2D_ScrollView_Parameter(){}
	
	/// <summary>
	///  Initializes a new instance of the <see cref="EX2D_ScrollView_Parameter"/> class.
	/// </summary>
	/// <param name='width'>
	///  Width.
	/// </param>
	/// <param name='height'>
	///  Height.
	/// </param>
	/// <param name='margin_width'>
	///  Margin_height.
	/// </param>
	/// <param name='margin_height'>
	///  Margin_width.
	/// </param>
	/// <param name='head_margin'>
	///  Head_margin.
	/// </param>
	/// <param name='tail_margin'>
	///  Tail_margin.
	/// </param>
	/// <param name='line'>
	///  Line.
	/// </param>
	public EX2D_ScrollView_Parameter(int width, int height, int margin_width, int margin_height, int head_margin, int tail_margin, int line, float ofsx = 0f, float ofsy = 0f, float ofsz = 0f)
	{
		// Items are laid out in m_Line columns of m_ItemWidth by m_ItemHeight, with m_HeadMargin
		// before the first row and m_TailMargin after the last.
		m_ItemWidth		= width;
		m_ItemHeight		= height;
		// The two margin arguments are stored crosswise: margin_height goes to m_MarginWidth and
		// margin_width to m_MarginHeight. Tab_DefaultParam below depends on this order, so it ends
		// up with m_MarginWidth 10 and m_MarginHeight 25.
		m_MarginWidth		= margin_height;
		m_MarginHeight		= margin_width;
		m_HeadMargin		= head_margin;
		m_TailMargin		= tail_margin;
		m_Line			= line;
		m_ScrollItemOffset.x = ofsx;
		m_ScrollItemOffset.y = ofsy;
		m_ScrollItemOffset.z = ofsz;
	}

	/// <summary>
	/// Tab layout: 95 by 90 items in 4 columns, head margin 60, tail margin 80, shifted by -5 on x.
	/// Being static, it is one instance shared by every user, so changing a field on it affects all
	/// of them.
	/// </summary>
	public static EX2D_ScrollView_Parameter Tab_DefaultParam = new EX2D_ScrollView_Parameter(95, 90, 25, 10, 60, 80, 4, -5f, 0f, 0f);

}
