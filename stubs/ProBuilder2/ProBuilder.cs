// Replacement for the ProBuilder 2 mesh plug-in, which no registry here serves: a grid plane of
// quad faces whose vertex colours are kept; with no renderer, building and refreshing the mesh
// has nothing to do. Only the members this project calls.
using UnityEngine;

namespace ProBuilder2.Common
{
    public enum Axis
    {
        Right,
        Left,
        Up,
        Down,
        Forward,
        Backward
    }

    public static class pb_Constant
    {
        public static readonly Material DefaultMaterial = new Material { name = "Default" };
    }

    public class pb_Face
    {
        public int[] distinctIndices;
        public Material material;
    }

    public class pb_Object : MonoBehaviour
    {
        public pb_Face[] faces;
        public Vector3[] vertices;
        public Color[] colors;

        public void SetFaceMaterial(pb_Face[] targets, Material material)
        {
            foreach (pb_Face face in targets)
                face.material = material;
        }

        /// <summary>
        /// Kept on the face's vertices.
        /// </summary>
        public void SetFaceColor(pb_Face face, Color color)
        {
            foreach (int i in face.distinctIndices)
                colors[i] = color;
        }

        public void ToMesh()
        {
        }

        public void Refresh()
        {
        }

        public void RefreshColors()
        {
        }
    }
}

namespace ProBuilder2.MeshOperations
{
    using ProBuilder2.Common;

    public static class pb_ShapeGenerator
    {
        /// <summary>
        /// A grid of (widthCuts + 1) by (heightCuts + 1) quads covering width by height around the
        /// origin, across the given axis (Up: the XZ plane), each quad with four vertices of its own.
        /// </summary>
        public static pb_Object PlaneGenerator(float width, float height, int widthCuts, int heightCuts, Axis axis, bool smooth)
        {
            int columns = widthCuts + 1, rows = heightCuts + 1;
            pb_Object pb = new GameObject("Plane").AddComponent<pb_Object>();
            pb.faces = new pb_Face[columns * rows];
            pb.vertices = new Vector3[pb.faces.Length * 4];
            pb.colors = new Color[pb.vertices.Length];
            for (int i = 0; i < pb.faces.Length; i++)
            {
                float u = width * (i % columns) / columns - width / 2, v = height * (i / columns) / rows - height / 2;
                float[] us = { u, u + width / columns, u, u + width / columns }, vs = { v, v, v + height / rows, v + height / rows };
                pb.faces[i] = new pb_Face { distinctIndices = new[] { i * 4, i * 4 + 1, i * 4 + 2, i * 4 + 3 } };
                for (int k = 0; k < 4; k++)
                {
                    pb.vertices[i * 4 + k] = axis == Axis.Up || axis == Axis.Down ? new Vector3(us[k], 0f, vs[k])
                        : axis == Axis.Forward || axis == Axis.Backward ? new Vector3(us[k], vs[k], 0f) : new Vector3(0f, vs[k], us[k]);
                    pb.colors[i * 4 + k] = Color.white;
                }
            }
            return pb;
        }
    }
}
