// Stand-in for NGUI's EventDelegate: a callback kept in the lists that widgets and animations run.
using System.Collections.Generic;

public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    private Callback mCallback;

    public EventDelegate(Callback call)
    {
        mCallback = call;
    }

    // Runs a copy of the list, so callbacks may add to it; oneShot delegates are taken out first.
    public static void Execute(List<EventDelegate> list)
    {
        if (list == null)
            return;
        var copy = list.ToArray();
        list.RemoveAll(d => d.oneShot);
        foreach (var del in copy)
            del.mCallback();
    }
}
