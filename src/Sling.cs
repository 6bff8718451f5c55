using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A character's sling: the rubber's state (pulled, aimed, released, cancelled), the shot
/// direction and the pull power. PlayerRubberStateOperation sets it; the rubber pulling states
/// listen to RubberStateChanged.
/// </summary>
public class Sling : MonoBehaviour
{
    public event EventHandler RubberStateChanged;

    public RUBBER_STATE RubberState { get; private set; }

    public Vector3 ShotDirection { get; private set; }

    /// <summary>The pull power as set, 0..1.</summary>
    public float RawPower { get; set; }

    public float Power { get { return RawPower; } }

    public void SetRubberState(RUBBER_STATE state, Vector3 direction, float power)
    {
        RubberState = state;
        if (direction != Vector3.zero)
        {
            ShotDirection = direction.normalized;
        }
        if (state != RUBBER_STATE.CANCEL)
        {
            RawPower = power;
        }
        if (RubberStateChanged != null)
        {
            RubberStateChanged(this, EventArgs.Empty);
        }
    }

    /// <summary>Pulls toward the direction with the power, and releases after the delay (an AI's shot).</summary>
    public void ShootAutomatically(Vector3 direction, float power, float delay)
    {
        StartCoroutine(ShootAutomaticallyImpl(direction, power, delay));
    }

    private IEnumerator ShootAutomaticallyImpl(Vector3 direction, float power, float delay)
    {
        var owner = GetComponent<CharacterBase>();
        owner.Operator.ExecuteOperations(
            new PlayerRubberStateOperation { RubberState = RUBBER_STATE.PULL, Direction = direction, Power = power },
            new PlayerRubberStateOperation { RubberState = RUBBER_STATE.UPDATE, Direction = direction, Power = power });
        yield return new WaitForSeconds(delay);
        owner.Operator.ExecuteOperations(new PlayerRubberStateOperation { RubberState = RUBBER_STATE.RELEASE, Direction = direction, Power = power });
    }
}
