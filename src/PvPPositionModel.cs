/*
 * Carries a single Vector3 position through a BaseWebSocketModel base rather than BaseModel.
 */
using LitJson;
using UnityEngine;

public class PvPPositionModel : BaseWebSocketModel<PvPPositionModel>
{
    public Vector3 position;
}
