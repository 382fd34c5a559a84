/*
 * The payloads carried by Dispatcher with an EventId. A listener casts the EventInfo it gets to the
 * variant its sender used: _I one int, _II two ints, _IIB two ints and a bool, _B a bool, _U any
 * values by index, _SimpleEvent nothing.
 */
public class EventInfo
{
}

public class EventInfo_SimpleEvent : EventInfo
{
}

public class EventInfo_I : EventInfo
{
    public int int1;

    public EventInfo_I(int int1)
    {
        this.int1 = int1;
    }
}

public class EventInfo_II : EventInfo
{
    public int int1;
    public int int2;

    public EventInfo_II(int int1, int int2)
    {
        this.int1 = int1;
        this.int2 = int2;
    }
}

public class EventInfo_IIB : EventInfo
{
    public int int1;
    public int int2;
    public bool bool1;

    public EventInfo_IIB(int int1, int int2, bool bool1)
    {
        this.int1 = int1;
        this.int2 = int2;
        this.bool1 = bool1;
    }
}

public class EventInfo_B : EventInfo
{
    public bool bool1;

    public EventInfo_B(bool bool1)
    {
        this.bool1 = bool1;
    }
}

/// <summary>
/// Untyped payload: the values in the order the sender gave them.
/// </summary>
public class EventInfo_U : EventInfo
{
    private readonly object[] data;

    public EventInfo_U(params object[] data)
    {
        this.data = data ?? new object[0];
    }

    public int Length
    {
        get { return data.Length; }
    }

    public object this[int index]
    {
        get { return data[index]; }
    }
}
