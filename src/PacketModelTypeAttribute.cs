/*
 * Holds a model Type that GetModelType reads from PACKET_TYPE members before reaching its switch.
 */
using System;

public class PacketModelTypeAttribute : Attribute
{
    private Type _modelType;
    
    public PacketModelTypeAttribute(Type modelType)
    {
        _modelType = modelType;
    }

    public Type ModelType
    {
        get
        {
            return _modelType;
        }
    }
}
