/*
 * Draws a five-sided radar chart as a UI graphic, in edit mode as well. OnPopulateMesh collects
 * vertices in groups of four and adds each group as a quad. The layers are a full background
 * pentagon, then five black-bordered coloured wedges at 0.6 of the radius, then five data wedges
 * with outlines. Each data wedge's corners sit at an evolution rate divided by the largest
 * non-Normal rate.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[ExecuteInEditMode]
public class Radar : UnityEngine.UI.Graphic
{
    /// <summary>
    /// Fraction of the radius used by the coloured wedges; the highest rate therefore reaches 0.6
    /// of the radius.
    /// </summary>
    private const float InnerScale = 0.6f;
    public Color BackgroundColor;
    public Color Back01;
    public Color Back02;
    public Color Back03;
    public Color Back04;
    public Color Back05;
    public Color Front01;
    public Color Front02;
    public Color Front03;
    public Color Front04;
    public Color Front05;
    public Color Line;

    /// <summary>
    /// Each shape adds exactly four vertices, which the quad loop below relies on to split the
    /// list.
    /// </summary>
    protected override void OnPopulateMesh(UnityEngine.UI.VertexHelper vh)
    {
        var vbo = new List<UIVertex>();
        DrawBackground01(vbo);
        DrawBackground02(vbo);
        DrawBackground03(vbo);

        vh.Clear();
        var quad = new UIVertex[4];
        for (var index = 0; index < vbo.Count; index += 4)
        {
            vbo.CopyTo(index, quad, 0, 4);
            vh.AddUIVertexQuad(quad);
        }
    }

    private void DrawBackground01(ICollection<UIVertex> vbo)
    {
        // 72 degrees per side, converted to radians.
        var angleOffset = 360f / 5f;
        angleOffset *= Mathf.Deg2Rad;
        // Starting at -90 degrees puts this pentagon's corners at 270, 342, 54, 126 and 198
        // degrees.
        var angle = -Mathf.PI / 2f;

        for (var ii = 0; ii < 5; ii++)
        {
            DrawTriangle(vbo, angle, angle + angleOffset, 1f, 1f, BackgroundColor);
            angle += angleOffset;
        }
    }

    private void DrawBackground02(ICollection<UIVertex> vbo)
    {
        var angleOffset = 360f / 5f;
        angleOffset *= Mathf.Deg2Rad;
        // Starting at 90 degrees puts these corners at 90, 162, 234, 306 and 18 degrees, with the
        // top axis first.
        var angle = Mathf.PI / 2f;

        // Each wedge is drawn black at 0.66 and then coloured at 0.6 on top, leaving a black rim
        // 0.06 of the radius wide; colours run from Back05 to Back01 counterclockwise from the
        // top.
        DrawTriangle(vbo, angle, angle + angleOffset, 0.66f, 0.66f, Color.black);
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale, InnerScale, Back05);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, 0.66f, 0.66f, Color.black);
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale, InnerScale, Back04);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, 0.66f, 0.66f, Color.black);
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale, InnerScale, Back03);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, 0.66f, 0.66f, Color.black);
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale, InnerScale, Back02);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, 0.66f, 0.66f, Color.black);
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale, InnerScale, Back01);
    }

    private void DrawBackground03(ICollection<UIVertex> vbo)
    {
        var angleOffset = 360f / 5f;
        angleOffset *= Mathf.Deg2Rad;
        var angle = Mathf.PI / 2f;

        // With no GameHandler, only the background layers are drawn.
        if (GameHandler.Instance == null)
            return;

        var dico = GameHandler.Instance.PetDataController.GetEvolutionRates();
        // The largest non-Normal rate sets the scale: with Gorgeous 4, Dirty 2 and the rest lower,
        // max is 4, so gorgeousProgress is 1 and dirtyProgress is 0.5.
        var max = dico.Where(pair => pair.Key != EvolutionType.Normal).Max(pair => pair.Value);
        var gorgeousProgress = (float)(dico[EvolutionType.Gorgeous] / max);
        var dirtyProgress = (float)(dico[EvolutionType.Dirty] / max);
        var reflectionProgress = (float)(dico[EvolutionType.Reflection] / max);
        var evilProgress = (float)(dico[EvolutionType.Evil] / max);
        var fatProgress = (float)(dico[EvolutionType.Fat] / max);

        // Each wedge spans two neighbouring axes, with its corners at those two rates; from the
        // top axis the order runs counterclockwise through Gorgeous, Dirty, Reflection, Evil and
        // Fat, and each wedge gets a line along its outer edge.
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale*gorgeousProgress, InnerScale*dirtyProgress, Front05);
        DrawLine(vbo, angle, angle + angleOffset, InnerScale*gorgeousProgress, InnerScale*dirtyProgress);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale*dirtyProgress, InnerScale*reflectionProgress, Front04);
        DrawLine(vbo, angle, angle + angleOffset, InnerScale*dirtyProgress, InnerScale*reflectionProgress);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale*reflectionProgress, InnerScale*evilProgress, Front03);
        DrawLine(vbo, angle, angle + angleOffset, InnerScale*reflectionProgress, InnerScale*evilProgress);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale*evilProgress, InnerScale*fatProgress, Front02);
        DrawLine(vbo, angle, angle + angleOffset, InnerScale*evilProgress, InnerScale*fatProgress);
        angle += angleOffset;
        DrawTriangle(vbo, angle, angle + angleOffset, InnerScale*fatProgress, InnerScale*gorgeousProgress, Front01);
        DrawLine(vbo, angle, angle + angleOffset, InnerScale*fatProgress, InnerScale*gorgeousProgress);
    }

    private void DrawTriangle(ICollection<UIVertex> vbo, float angle01, float angle02, float scale01, float scale02, Color shapeColor)
    {
        // Half the rect's shorter side, so the chart fits inside a non-square rect.
        var radius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height)*0.5f;
        // Scales below 0.1 are raised to 0.1, so a zero rate still leaves a corner at a tenth of
        // the radius.
        scale01 = Mathf.Max(scale01, 0.1f);
        scale02 = Mathf.Max(scale02, 0.1f);

        var vertex = UIVertex.simpleVert;
        // (0.5 - pivot) * size moves the origin from the pivot to the rect centre; with pivot x 0
        // and width 200, x shifts by 100.
        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width + radius*scale01*Mathf.Cos(angle01),
            (0.5f - rectTransform.pivot.y)*rectTransform.rect.height + radius*scale01*Mathf.Sin(angle01));
        // Multiplying by the Graphic's color applies its tint and alpha to every shape.
        vertex.color = shapeColor*color;
        vbo.Add(vertex);

        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width + radius*scale02*Mathf.Cos(angle02),
            (0.5f - rectTransform.pivot.y)*rectTransform.rect.height + radius*scale02*Mathf.Sin(angle02));
        vertex.color = shapeColor*color;
        vbo.Add(vertex);

        // The third and fourth vertices are both the centre, so the quad collapses into a
        // triangle.
        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width, (0.5f - rectTransform.pivot.y)*rectTransform.rect.height);
        vertex.color = shapeColor*color;
        vbo.Add(vertex);

        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width, (0.5f - rectTransform.pivot.y)*rectTransform.rect.height);
        vertex.color = shapeColor*color;
        vbo.Add(vertex);

    }

    /// <summary>
    /// Draws a thin outline quad between the two corner points and the same points pushed out by
    /// 0.01 of the radius, in Line colour.
    /// </summary>
    private void DrawLine(ICollection<UIVertex> vbo, float angle01, float angle02, float scale01, float scale02)
    {
        var radius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height)*0.5f;
        scale01 = Mathf.Max(scale01, 0.1f);
        scale02 = Mathf.Max(scale02, 0.1f);

        var c = Line;
        var vertex = UIVertex.simpleVert;
        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width + radius*scale01*Mathf.Cos(angle01),
            (0.5f - rectTransform.pivot.y)*rectTransform.rect.height + radius*scale01*Mathf.Sin(angle01));
        vertex.color = c*color;
        vbo.Add(vertex);

        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width + radius*(scale01 + 0.01f)*Mathf.Cos(angle01),
            (0.5f - rectTransform.pivot.y)*rectTransform.rect.height + radius*(scale01 + 0.01f)*Mathf.Sin(angle01));
        vertex.color = c * color;
        vbo.Add(vertex);

        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width + radius*(scale02 + 0.01f)*Mathf.Cos(angle02),
    (0.5f - rectTransform.pivot.y)*rectTransform.rect.height + radius*(scale02 + 0.01f)*Mathf.Sin(angle02));
        vertex.color = c * color;
        vbo.Add(vertex);

        vertex.position = new Vector2((0.5f - rectTransform.pivot.x)*rectTransform.rect.width + radius*scale02*Mathf.Cos(angle02),
            (0.5f - rectTransform.pivot.y)*rectTransform.rect.height + radius*scale02*Mathf.Sin(angle02));
        vertex.color = c * color;
        vbo.Add(vertex);

    }
}
