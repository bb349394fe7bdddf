/*
 * Hover target that reports type Alignment and returns whatever SetAlignment last stored, null
 * before then.
 */
using UnityEngine;

public class AlignmentHover : UIHoverObject
{
    private Alignment _alignment;
    public override Alignment alignment => _alignment;

    public override Type type => Type.Alignment;

    public void SetAlignment(Alignment alignment)
    {
        _alignment = alignment;
    }
}
