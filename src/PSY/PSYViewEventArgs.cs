/*
 * What a view reports when it is tapped, pressed, released, held, opened or selected: the view that
 * sent it, its controller (for a view without one, the nearest controller above it), that view's
 * item kind and index, and the pointer data of a touch (in param, as its PointerEventData).
 */
public class PSYViewEventArgs
{
    public PSYView sender;
    public PSYController controller;
    public PSYItem item;
    public int index;
    public PSYParams param;

    public PSYViewEventArgs(PSYView sender, PSYParams param)
    {
        this.sender = sender;
        this.controller = sender.Owner;
        this.item = sender.item;
        this.index = sender.index;
        this.param = param ?? PSYParams.Empty;
    }
}
