// Stand-in for the ReuseScroller list library (not available here): a list controller that fills reused cell objects from its data.
using System.Collections.Generic;
using UnityEngine;

namespace ReuseScroller
{
    /// <summary>A cell of the list: shows one data item.</summary>
    public abstract class BaseCell<T> : MonoBehaviour
    {
        public abstract void UpdateContent(T item);
    }

    /// <summary>
    /// Shows CellData as cells. The first cell found under this object on Start is the template; one cell is
    /// used per item, the existing ones first, copies of the template when more are needed, extra ones hidden.
    /// </summary>
    public abstract class BaseController<T> : MonoBehaviour
    {
        readonly List<BaseCell<T>> cells = new List<BaseCell<T>>();
        List<T> cellData = new List<T>();

        public List<T> CellData
        {
            get { return cellData; }
            set { cellData = value ?? new List<T>(); Reload(); }
        }

        protected virtual void Start()
        {
            if (cells.Count == 0)
            {
                BaseCell<T> template = GetComponentInChildren<BaseCell<T>>(true);
                if (template != null) cells.Add(template);
            }
        }

        void Reload()
        {
            if (cells.Count == 0)
            {
                Debug.LogWarning(name + ": no cell under this list to show its data");
                return;
            }
            for (int i = 0; i < cellData.Count; i++)
            {
                if (i == cells.Count)
                {
                    BaseCell<T> template = cells[0];
                    cells.Add(Instantiate(template.gameObject, template.transform.parent).GetComponent<BaseCell<T>>());
                }
                cells[i].gameObject.SetActive(true);
                cells[i].UpdateContent(cellData[i]);
            }
            for (int i = cellData.Count; i < cells.Count; i++) cells[i].gameObject.SetActive(false);
        }
    }
}
