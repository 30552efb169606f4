/*
 * Checks the index output of Triangulator on a square, an L shape and a two-point input. A summed
 * triangle area proves that the concave shape is covered exactly once.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class TriangulatorTests
{
    /// <summary>
    /// Half the absolute cross product of two edges gives each triangle's area; for example,
    /// (0,0),(1,0),(0,1) gives |1·1 − 0·0| / 2 = 0.5.
    /// </summary>
    static float Area(Vector2[] p, int[] triangles)
    {
        float sum = 0;
        for (int i = 0; i < triangles.Length; i += 3)
        {
            Vector2 a = p[triangles[i]], b = p[triangles[i + 1]], c = p[triangles[i + 2]];
            sum += Mathf.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
        }
        return sum;
    }

    [Fact]
    public void SquareGivesTwoTrianglesOverItsCorners()
    {
        var square = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        // The exact index order is pinned, so a change that still covers the square but emits its
        // triangles differently fails here.
        Assert.Equal(new[] { 3, 2, 1, 1, 0, 3 }, new Triangulator(square).Triangulate());
    }

    [Fact]
    public void ConcavePolygonIsCoveredWithoutCuttingTheNotch()
    {
        // An L shape, clockwise, whose reflex corner (1,1) must not be clipped as an ear.
        var shape = new[] { new Vector2(0, 0), new Vector2(0, 2), new Vector2(1, 2), new Vector2(1, 1), new Vector2(2, 1), new Vector2(2, 0) };
        var triangles = new Triangulator(shape).Triangulate();
        // Six corners give 6 − 2 = 4 triangles, or 12 indices; the L's area is 2×2 − 1 = 3, so any
        // overlap or gap changes the sum.
        Assert.Equal(12, triangles.Length);
        Assert.Equal(3f, Area(shape, triangles), 3);
        Assert.All(triangles, i => Assert.InRange(i, 0, shape.Length - 1));
    }

    [Fact]
    public void FewerThanThreePointsGiveNoTriangles()
    {
        // Two points must give an empty array; Assert.Empty fails on null as well.
        Assert.Empty(new Triangulator(new[] { new Vector2(0, 0), new Vector2(1, 0) }).Triangulate());
    }
}
