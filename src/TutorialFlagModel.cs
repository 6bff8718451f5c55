/*
 * Response model carrying a single integer tutorial flag.
 */
using System;

[Serializable]
public class TutorialFlagModel : BaseModel<TutorialFlagModel>
{
	public int tutorialFlag;
}
