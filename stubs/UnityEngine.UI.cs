// Stand-in for Unity's UI and event system: graphics, the Shadow mesh effect and a raycast over the
// graphics of each canvas as its worldCamera sees them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
}

namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Image : Graphic
    {
    }

    public class Button : MonoBehaviour
    {
    }

    public struct UIVertex
    {
        public Vector3 position;
        public Color color;
    }

    public class VertexHelper
    {
        readonly List<UIVertex> vertices = new List<UIVertex>();

        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            stream.AddRange(vertices);
        }

        public void Clear()
        {
            vertices.Clear();
        }

        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            vertices.AddRange(verts);
        }
    }

    public class Shadow : MonoBehaviour
    {
        public Color effectColor = new Color(0, 0, 0, 0.5f);
        public Vector2 effectDistance = new Vector2(1, -1);

        public bool IsActive()
        {
            return enabled && gameObject.activeInHierarchy;
        }

        /// <summary>
        /// This changes nothing here, unlike Unity's Shadow, which adds one offset copy of the
        /// mesh.
        /// </summary>
        public virtual void ModifyMesh(VertexHelper vh)
        {
        }

        /// <summary>
        /// Appends an untouched copy of verts[start..end) and turns that block itself into the
        /// shadow, moved by (x, y) and tinted with color.
        /// </summary>
        protected void ApplyShadowZeroAlloc(List<UIVertex> verts, Color color, int start, int end, float x, float y)
        {
            for (int i = start; i < end; i++)
            {
                var vertex = verts[i];
                verts.Add(vertex);
                vertex.position = vertex.position + new Vector3(x, y, 0);
                // The shadow colour is used as is, while Unity by default also scales its alpha by
                // each vertex's alpha.
                vertex.color = color;
                verts[i] = vertex;
            }
        }
    }
}

namespace UnityEngine.EventSystems
{
    using UnityEngine.UI;

    public struct RaycastResult
    {
        public float distance;
        public GameObject gameObject;
    }

    public class PointerEventData
    {
        public Vector2 position;

        public PointerEventData(EventSystem eventSystem)
        {
        }
    }

    public class EventSystem : MonoBehaviour
    {
        public static EventSystem current;

        void OnEnable()
        {
            current = this;
        }

        void OnDisable()
        {
            if (current == this) current = null;
        }

        /// <summary>
        /// Appends hits unsorted to the list as given, whereas Unity's RaycastAll clears the list
        /// first and sorts the hits.
        /// </summary>
        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            foreach (var graphic in GameObject.all.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<Graphic>().Where(g => g.enabled))
            {
                Canvas canvas = null;
                for (var t = graphic.transform; t != null && !canvas; t = t.parent)
                {
                    canvas = t.GetComponent<Canvas>();
                }
                if (!canvas || !canvas.worldCamera) continue;
                var center = canvas.worldCamera.WorldToScreenPoint(graphic.transform.position);
                var size = ((RectTransform)graphic.transform).sizeDelta;
                var corner = canvas.worldCamera.WorldToScreenPoint(graphic.transform.position + new Vector3(size.x / 2, size.y / 2, 0));
                if (Mathf.Abs(eventData.position.x - center.x) <= corner.x - center.x && Mathf.Abs(eventData.position.y - center.y) <= corner.y - center.y)
                {
                    raycastResults.Add(new RaycastResult { distance = center.z, gameObject = graphic.gameObject });
                }
            }
        }
    }
}
