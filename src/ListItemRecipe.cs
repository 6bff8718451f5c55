/*
 * Displays one recipe entry: its title, its piece progress or complete mark, and a normal or event
 * title image chosen by category. Reset reactivates the entry and finds its "Locator" child when
 * none is assigned.
 */
using UnityEngine;

public class ListItemRecipe : MonoBehaviour
{
	public RecipeModel recipe;

	public TextMesh TextTitle;

	public TextMesh TextInfo;

	public GameObject m_RecipeModel;

	public GameObject m_PieceModel;

	[SerializeField]
	private Transform m_RecipeLocator;

	[SerializeField]
	private GameObject m_ImgComplete;

	[SerializeField]
	private GameObject m_ImgNormalTitle;

	[SerializeField]
	private GameObject m_ImgEvnetTitle;

	[SerializeField]
	private GameObject m_ImgEvnetCaption;

	[SerializeField]
	private Vector3 m_DefaultScale = Vector3.one;

	public Transform RecipeLocator
	{
		get
		{
			return m_RecipeLocator;
		}
	}

	public Vector3 DefaultScale
	{
		get
		{
			return m_DefaultScale;
		}
	}

	private void Awake()
	{
	}

	public void Reset()
	{
		base.gameObject.SetActive(true);
		if (m_RecipeLocator == null)
		{
			m_RecipeLocator = base.transform.FindChild("Locator");
		}
	}

	public void SetRecipeData(RecipeModel recipe)
	{
		this.recipe = recipe;
		// recipe is stored before this check, so the field updates even when the text or complete
		// references are missing and nothing is drawn.
		if (!(TextTitle != null) || !(TextInfo != null) || !(m_ImgComplete != null))
		{
			return;
		}
		TextTitle.gameObject.SetActive(true);
		// Incomplete recipes hide their name behind question marks and show completed pieces over
		// total pieces, such as 2/5. Completed ones show the name and the complete image.
		if (recipe.isCompleted)
		{
			TextTitle.text = recipe.name;
		}
		else
		{
			TextTitle.text = " ？？？";
		}
		if (recipe.isCompleted)
		{
			TextInfo.gameObject.SetActive(false);
			m_ImgComplete.SetActive(true);
		}
		else
		{
			TextInfo.text = recipe.PieceCompCount + "/" + recipe.pieces.Count;
			TextInfo.gameObject.SetActive(true);
			m_ImgComplete.SetActive(false);
		}
		// SPECIAL and MULTI share the event images. Any other category leaves all three images as
		// they were.
		switch (recipe.Category)
		{
		case RECIEPE_CATEGORY.NORMAL:
			m_ImgNormalTitle.SetActive(true);
			m_ImgEvnetTitle.SetActive(false);
			m_ImgEvnetCaption.SetActive(false);
			break;
		case RECIEPE_CATEGORY.SPECIAL:
		case RECIEPE_CATEGORY.MULTI:
			m_ImgNormalTitle.SetActive(false);
			m_ImgEvnetTitle.SetActive(true);
			m_ImgEvnetCaption.SetActive(true);
			break;
		}
	}
}
