/*
 * Keeps an ordered list of Wire objects on top of ArrayList, with typed overloads that forward to
 * the base list. Only Add(Wire) and Remove(Wire) raise the internal WireAdded and WireRemoved
 * events, through OnWireAdded and OnWireRemoved. SaveConfig writes a Count element followed by
 * Wire_0 to Wire_n-1 children, each filled by the wire's own SaveConfig, and LoadConfig reads that
 * same layout back. The nested comparers order wires by the distance of their first point from a
 * reference, or by the right or bottom edge of their bounds, for use with Sort, BinarySearch,
 * ReturnLeast and ReturnMost.
 */
using CustomDrawing;
using System;
using System.Collections;
using System.Xml;
using System.Drawing;

namespace BaseBlockControls
{
    public class WireList : ArrayList, IConfigLoad, IConfigSave
    {
        internal delegate void WireAddedEventHandler(object Sender, WireEventArgs e);
        /// <summary>
        /// Backing delegate for WireAdded; it stays null until a handler subscribes, which
        /// OnWireAdded checks before invoking it.
        /// </summary>
        private WireAddedEventHandler WireAddedEvent = null;

        internal delegate void WireRemovedEventHandler(object Sender, WireEventArgs e);
        private WireRemovedEventHandler WireRemovedEvent = null;

        public WireList()
            : base()
        {
        }

        internal event WireAddedEventHandler WireAdded
        {
            add
            {
                WireAddedEvent += value;
            }
            remove
            {
                WireAddedEvent -= value;
            }
        }

        internal event WireRemovedEventHandler WireRemoved
        {
            add
            {
                WireRemovedEvent += value;
            }
            remove
            {
                WireRemovedEvent -= value;
            }
        }
        /// <summary>
        /// Appends the wire before notifying subscribers, so handlers already see it in the list;
        /// returns the index the base list assigned.
        /// </summary>
        public int Add(Wire value)
        {
            int Tvalue = base.Add(value);
            OnWireAdded(new WireEventArgs(value));
            return Tvalue;
        }

        /// <summary>
        /// Copies the wires in directly through the base list, so no WireAdded event is raised for
        /// them.
        /// </summary>
        public void AddRange(WireList c)
        {
            base.AddRange(c);
        }

        /// <summary>
        /// Results only hold if the range was sorted with the same comparer; a miss returns the
        /// bitwise complement of the index where the wire would go.
        /// </summary>
        public int BinarySearch(int index, int count, Wire value, WireComparer comparer)
        {
            return base.BinarySearch(index, count, value, comparer);
        }

        public int BinarySearch(Wire value)
        {
            return base.BinarySearch(value);
        }

        public int BinarySearch(Wire value, WireComparer comparer)
        {
            return base.BinarySearch(value, comparer);
        }

        public bool Contains(Wire item)
        {
            return base.Contains(item);
        }

        public int IndexOf(Wire value, int startIndex)
        {
            return base.IndexOf(value, startIndex);
        }

        public int IndexOf(Wire value, int startIndex, int count)
        {
            return base.IndexOf(value, startIndex, count);
        }

        public int IndexOf(Wire value)
        {
            return base.IndexOf(value);
        }

        /// <summary>
        /// Goes straight to the base list, so no WireAdded event is raised for inserted wires.
        /// </summary>
        public void Insert(int index, Wire value)
        {
            base.Insert(index, value);
        }

        /// <summary>
        /// Hides the object indexer; the getter casts, so reading a slot that holds a non-Wire item
        /// stored through the untyped base Add throws InvalidCastException. Setting a slot raises
        /// no events.
        /// </summary>
        public new Wire this[int index]
        {
            get
            {
                return (Wire)base[index];
            }
            set
            {
                base[index] = value;
            }
        }

        public int LastIndexOf(Wire value)
        {
            return base.LastIndexOf(value);
        }

        public int LastIndexOf(Wire value, int startIndex)
        {
            return base.LastIndexOf(value, startIndex);
        }

        public int LastIndexOf(Wire value, int startIndex, int count)
        {
            return base.LastIndexOf(value, startIndex, count);
        }

        /// <summary>
        /// WireRemoved fires after the base call whether or not the wire was present, since
        /// ArrayList.Remove leaves the list unchanged for a missing item.
        /// </summary>
        public void Remove(Wire obj)
        {
            base.Remove(obj);
            OnWireRemoved(new WireEventArgs(obj));
        }

        public void Sort(WireComparer comparer)
        {
            base.Sort(comparer);
        }

        public void Sort(int index, int count, WireComparer comparer)
        {
            base.Sort(index, count, comparer);
        }

        /// <summary>
        /// Linear scan for the smallest wire under the comparer; returns null on an empty list. The
        /// strict less-than keeps the earliest of tied wires, e.g. distances 5, 3, 3 return the
        /// wire at index 1.
        /// </summary>
        public Wire ReturnLeast(WireComparer comparer)
        {
            int i;
            Wire TWire = null;
            if (Count > 0)
            {
                TWire = this[0];
                if (Count > 1)
                {
                    for (i = 1; i <= Count - 1; i++)
                    {
                        if (comparer.Compare(this[i], TWire) < 0)
                        {
                            TWire = this[i];
                        }
                    }
                }
            }
            return TWire;
        }

        /// <summary>
        /// Mirror of ReturnLeast for the largest wire: it returns null when the list is empty, and
        /// the strict greater-than keeps the first of tied maxima.
        /// </summary>
        public Wire ReturnMost(WireComparer comparer)
        {
            int i;
            Wire TWire = null;
            if (Count > 0)
            {
                TWire = this[0];
                if (Count > 1)
                {
                    for (i = 1; i <= Count - 1; i++)
                    {
                        if (comparer.Compare(this[i], TWire) > 0)
                        {
                            TWire = this[i];
                        }
                    }
                }
            }
            return TWire;
        }

        protected virtual void OnWireAdded(WireEventArgs e)
        {
            if (WireAddedEvent != null)
            {
                WireAddedEvent(this, e);
            }
        }

        protected virtual void OnWireRemoved(WireEventArgs e)
        {
            if (WireRemovedEvent != null)
            {
                WireRemovedEvent(this, e);
            }
        }

        /// <summary>
        /// Appends to whatever the list already holds rather than replacing it, and each loaded
        /// wire goes through Add, so WireAdded fires once per wire. Any exception, such as a
        /// missing Count or Wire_i element giving a null reference, returns false and leaves the
        /// wires read so far in the list.
        /// </summary>
        public bool LoadConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
        {
            System.Xml.XmlElement xmlSetting = null;
            int Count = 0;
            int i = 0;
            Wire wire = null;

            try
            {

                xmlSetting = xmlElem["Count"];
                // The element count is read from the text node under Count; a non-numeric value
                // throws and the load reports false.
                Count = System.Convert.ToInt32(xmlSetting.FirstChild.Value);
                for (i = 0; i < Count; i++)
                {
                    xmlSetting = xmlElem["Wire_" + i.ToString()];
                    wire = new Wire();
                    wire.LoadConfig(xmlConfig, xmlSetting);
                    this.Add(wire);
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Writes the layout LoadConfig expects: Count first, then one Wire_i element per wire in
        /// list order, appended under xmlElem. The wires' own SaveConfig results are not checked,
        /// so this returns true unless a call throws.
        /// </summary>
        public bool SaveConfig(System.Xml.XmlDocument xmlConfig, System.Xml.XmlElement xmlElem)
        {
            System.Xml.XmlElement xmlSetting = xmlConfig.CreateElement("Count");
            xmlSetting.AppendChild(xmlConfig.CreateTextNode(base.Count.ToString()));
            xmlSetting = (XmlElement)xmlElem.AppendChild(xmlSetting);

            for (int i = 0; i < this.Count; i++)
            {
                xmlSetting = xmlConfig.CreateElement("Wire_" + i.ToString());
                // The child is attached before the wire fills it, so the wire writes into an
                // element already in the document tree.
                xmlSetting = (XmlElement)xmlElem.AppendChild(xmlSetting);
                this[i].SaveConfig(xmlConfig, xmlSetting);
            }
            return true;
        }

        /// <summary>
        /// Abstract base that implements IComparer, so every wire comparer can be passed to the
        /// ArrayList sort and search calls; the typed overloads accept only this family.
        /// </summary>
        public abstract class WireComparer : IComparer
        {
            // Summary:
            //     Compares two objects and returns a value indicating whether one is less than,
            //     equal to, or greater than the other.
            //
            // Parameters:
            //   x:
            //     The first object to compare.
            //
            //   y:
            //     The second object to compare.
            //
            // Returns:
            //     Less than zero(x less than y), zero(x equal to y), or greater than zero(x greater than y).
            public abstract int Compare(object a, object b);
        }

        //compares a wire ref based on it's distance from a Ref point
        public class WireXYComparer : WireComparer
        {
            /// <summary>
            /// Reference point that distances are measured from; the parameterless constructor uses
            /// the origin.
            /// </summary>
            private Point mRefPt;
            //RefPt is the reference point to measure the distance from
            public WireXYComparer()
            {
                this.mRefPt = new Point(0, 0);
            }
            public WireXYComparer(Point RefPt)
            {
                this.mRefPt = RefPt;
            }
            public WireXYComparer(int x, int y)
                : this(new Point(x, y))
            {
            }

            /// <summary>
            /// Orders by distance of each wire's first point from the reference point; the two
            /// distances are compared directly, so fractional differences still order the wires.
            /// </summary>
            public override int Compare(object a, object b)
            {
                Wire TA;
                Wire TB;

                TA = (Wire)a;
                TB = (Wire)b;

                return BlockList.PointDistance(TA.Point(0), this.mRefPt).CompareTo(BlockList.PointDistance(TB.Point(0), this.mRefPt));
            }
        }

        //compares a wire ref based on it's distance from a Ref X
        public class WireXComparer : WireComparer
        {
            private int miRefX;
            //refx is the reference x to measure the distance from
            public WireXComparer()
            {
                this.miRefX = 0;
            }
            public WireXComparer(int RefX)
            {
                this.miRefX = RefX;
            }

            /// <summary>
            /// Returns the difference of the horizontal distances of each wire's first point from
            /// the reference X. Example: reference 10 with A.X 4 and B.X 13 gives 6 - 3 = 3, so A
            /// sorts after B.
            /// </summary>
            public override int Compare(object a, object b)
            {
                Wire TA;
                Wire TB;

                TA = (Wire)a;
                TB = (Wire)b;

                return Math.Abs(TA.Point(0).X - this.miRefX) - Math.Abs(TB.Point(0).X - this.miRefX);
            }
        }

        //compares a wire ref based on it's distance from a Ref Y
        public class WireYComparer : WireComparer
        {
            private int miRefY;
            //refy is the reference y to measure the distance from
            public WireYComparer()
            {
                this.miRefY = 0;
            }
            public WireYComparer(int RefY)
            {
                this.miRefY = RefY;
            }

            /// <summary>
            /// Same scheme as WireXComparer on the Y axis: a negative result means wire a's first
            /// point is vertically nearer the reference.
            /// </summary>
            public override int Compare(object a, object b)
            {
                Wire TA, TB;

                TA = (Wire)a;
                TB = (Wire)b;

                return Math.Abs(TA.Point(0).Y - this.miRefY) - Math.Abs(TB.Point(0).Y - this.miRefY);
            }
        }


        //Compares two wires based on(and X value) the Right side of the wire bounds
        public class WireXBoundsComparer : WireComparer
        {
            /// <summary>
            /// Orders by the right edge of each wire's bounds; A at right 120 and B at right 100
            /// give 20, so A sorts after B.
            /// </summary>
            public override int Compare(object a, object b)
            {
                Wire TWireA = (Wire)a;
                Wire TWireB = (Wire)b;
                Rectangle TRectA = TWireA.Bounds;
                Rectangle TRectB = TWireB.Bounds;

                return TRectA.Right - TRectB.Right;
            }
        }

        //Compares two wires based on(and Y value) the bottom side of the wire bounds
        public class WireYBoundsComparer : WireComparer
        {
            /// <summary>
            /// Orders by the bottom edge of each wire's bounds, so a positive result means wire a
            /// extends lower.
            /// </summary>
            public override int Compare(object a, object b)
            {
                Wire TWireA = (Wire)a;
                Wire TWireB = (Wire)b;
                Rectangle TRectA = TWireA.Bounds;
                Rectangle TRectB = TWireB.Bounds;

                return TRectA.Bottom - TRectB.Bottom;
            }
        }

    }
}
