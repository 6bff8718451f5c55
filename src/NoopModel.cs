/*
 * Declares a BaseModel type that adds no fields, with empty Start and Update methods.
 */
using UnityEngine;

public class NoopModel : BaseModel<NoopModel>
{
    void Start()
    {
		
    }
	
    void Update()
    {
		
    }
}
