using System;

/// <summary>
/// Draws a marker with an optional text label and hit-tests against the marker point.
/// </summary>
internal sealed class SteeringModel : apw
{
    abo bubbleTopLeft;
    double width;
    double height;
    double threshold;
    double margin;
    LabelPosition2 alignment;
    abo[] anchors;

    public SteeringModel()
    {
        Threshold(4d);
        Margin(2d);
        Alignment(LabelPosition2.Circle);
        dtd(VerticalAlign.Top);
    }

    #region Properties
    public double Width()
    {
        return width;
    }
    public void Width(double value)
    {
        width = value;
    }
    public double Height()
    {
        return height;
    }
    public void Height(double value)
    {
        height = value;
    }
    public double Threshold()
    {
        return threshold;
    }
    public void Threshold(double value)
    {
        threshold = value;
    }
    public double Margin()
    {
        return margin;
    }
    public void Margin(double value)
    {
        margin = value;
    }
    public LabelPosition2 Alignment()
    {
        return alignment;
    }
    public void Alignment(LabelPosition2 value)
    {
        alignment = value;
    }
    public abo[] Anchors()
    {
        return anchors;
    }
    public void Anchors(abo[] value)
    {
        anchors = value;
    }
    #endregion
    public override void __n8caab143a53f73ceafdcefd8(RenderContext rc)
    {
        base.__n8caab143a53f73ceafdcefd8(rc);
        // The point is recomputed on every render. Hit testing uses the point from the most recent
        // render.
        bubbleTopLeft = lnp(Width(), Height());
        anm bounds = rms();

        DrawingExtensions.DrawMarker(
            rc,
            bounds,
            bubbleTopLeft,
            Alignment(),
            Anchors(),
            Threshold(),
            kfr(),
            kfs(),
            rdb());
        if (!String.IsNullOrEmpty(dtd()))
        {
            // The label is moved against the sign of pxh and pxi by Threshold plus Margin. With
            // the defaults 4 and 2 and pxh as 1, the X offset is minus 6; as 0 it is 0; as minus 1
            // it is plus 6.
            double textOffsetX = -(int)pxh() * (Threshold() + Margin());
            double textOffsetY = -(int)pxi() * (Threshold() + Margin());

            abo textTopLeft = bubbleTopLeft + new akv(textOffsetX, textOffsetY);
            DrawingExtensions.DrawLabel(
                rc,
                bounds,
                textTopLeft,
                dtd(),
                qsp(),
                ioc(),
                qsq(),
                iod(),
                pxj(),
                pxh(),
                pxi(),
                null);
        }
    }

    protected override FormatMatch __nf8caacd8c8f246d11166a829(HitTestArgs args)
    {
        double distance = bubbleTopLeft.DistanceTo(args.lwb());
        // The comparison is strict, so a point exactly at Threshold does not hit.
        if (distance < Threshold())
        {
            return new FormatMatch(this, bubbleTopLeft, null, 0d);
        }
        return null;
    }
}
