/*
 * Marks a scene object as a tutorial target: on Start it registers itself with TutorialManager
 * under its type, but only while tutorials are enabled, and it removes the blocker and arrow
 * components added to it.
 */
using UnityEngine;

public class TutorialObject : MonoBehaviour
{
    public TutorialObjectTypes type;
    public InstructionArrow.ArrowType arrowType;

    void Start()
    {
        if (!Singleton<TutorialManager>.I.TutorialEnabled)
        {
            return;
        }

        Singleton<TutorialManager>.I.Register(type, this.gameObject);
    }

    public void RemoveTutorialComponents()
    {
        if (GetComponent<ButtonInputBlocker>())
        {
            Destroy(GetComponent<ButtonInputBlocker>());
        }


        if (GetComponent<InstructionArrow>())
        {
            Destroy(GetComponent<InstructionArrow>());
        }

    }
}
