/*
 * Records a mouse gesture as a sequence of the four main directions and converts that sequence to
 * arrow text or to a single int. Begin resets the recorder. Each Moving call either sets the
 * anchor point or compares the new point with the last recorded one. When the pointer has moved
 * far enough, the dominant axis gives a direction, which is added unless it repeats the previous
 * one. The static helpers encode a direction list as base-5 digits and decode it back, so a
 * gesture can be stored as a number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace EvreMex.Shortcuts
{
    /// <summary>
    /// マウスジェスチャー (移動方向の並び)。整数へ1対1で変換できます
    /// </summary>
    public class MouseGesture
    {
        /// <summary>
        /// 方向を1つ認識する移動量 (ピクセル)
        /// </summary>
        private const int threshold = 16;

        /// <summary>
        /// Begin replaces this list rather than clearing it, so a list taken earlier from Data
        /// keeps the old gesture.
        /// </summary>
        private List<MoveDirection> data = new List<MoveDirection>();
        private Point last;
        private bool started = false;

        public List<MoveDirection> Data
        {
            get { return data; }
        }

        /// <summary>
        /// 新しいジェスチャーを始めます
        /// </summary>
        public void Begin()
        {
            data = new List<MoveDirection>();
            // Only the started flag needs resetting. The next Moving call overwrites last with a
            // fresh anchor.
            started = false;
        }

        /// <summary>
        /// マウスの位置を加えます。一定量動いたら主な方向を記録します (同じ方向は続けて記録しません)
        /// </summary>
        public void Moving(Point pt)
        {
            if (!started)
            {
                last = pt;
                started = true;
                return;
            }
            // The move is measured from the point where the last direction was recorded, not from
            // the previous event. Small steps therefore add up until one axis reaches 16 pixels.
            int dx = pt.X - last.X, dy = pt.Y - last.Y;
            // For example, with last at (0,0), a point at (10,10) is ignored because both deltas
            // are under 16. A point at (20,5) gives dx 20 and dy 5, so the direction is Right.
            if (Math.Abs(dx) < threshold && Math.Abs(dy) < threshold) return;
            MoveDirection dir;
            // When |dx| equals |dy| the horizontal test fails, so ties count as vertical. A
            // positive dy (down the screen) gives Bottom.
            if (Math.Abs(dx) > Math.Abs(dy)) dir = dx > 0 ? MoveDirection.Right : MoveDirection.Left;
            else dir = dy > 0 ? MoveDirection.Bottom : MoveDirection.Top;
            // A repeated direction is not added again, but last still moves on. A long straight
            // stroke therefore stays one entry.
            if (data.Count == 0 || data[data.Count - 1] != dir) data.Add(dir);
            last = pt;
        }

        public override string ToString()
        {
            return ConvertToString(data);
        }

        public static string ConvertToString(List<MoveDirection> list)
        {
            StringBuilder sb = new StringBuilder();
            foreach (MoveDirection d in list)
            {
                // Only the four directions produce a character; any other value, such as None, is
                // left out of the text.
                switch (d)
                {
                    case MoveDirection.Top: sb.Append('↑'); break;
                    case MoveDirection.Bottom: sb.Append('↓'); break;
                    case MoveDirection.Left: sb.Append('←'); break;
                    case MoveDirection.Right: sb.Append('→'); break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// 方向の並びを5進数の整数にします (Noneは0なので並びの先頭から1..4の桁で表します)
        /// </summary>
        public static int CreateFromList(List<MoveDirection> list)
        {
            int value = 0;
            foreach (MoveDirection d in list)
            {
                if (d == MoveDirection.None) continue;
                // Each direction is one base-5 digit, with the first direction most significant.
                // For example, directions with values 1 and then 3 give (0·5+1)·5+3 = 8. A list of
                // n directions reaches up to 5^n, and 13 digits still fit in an int.
                value = value * 5 + (int)d;
            }
            return value;
        }

        public static List<MoveDirection> CreateFromInteger(int value)
        {
            List<MoveDirection> list = new List<MoveDirection>();
            // The loop reads digits from least significant up and inserts each at the front, which
            // restores the original order. For example, 8 gives 3 then 1, so the result is [1, 3].
            // A value of 0 or less gives an empty list.
            while (value > 0)
            {
                list.Insert(0, (MoveDirection)(value % 5));
                value /= 5;
            }
            return list;
        }
    }
}
