/*
 * Converts floats and Unity vectors to Fix64/Fix3 and answers range, facing-angle and
 * segment-rectangle questions on the x/y plane. None of the tests read z. Most results stay in
 * Fix64, while GetDirection returns float degrees through Mathf.
 */
using ETModel;
using UnityEngine;

namespace ETHotfix
{
    public static class FixHelper
    {
        /// <summary>
        /// Converts seconds to thousandths: 1.5 becomes 1500.
        /// </summary>
        public static int MicroSec(this float value)
        {
            return Fix64.New(value).MicroSec();
        }

        public static int MicroSec(this Fix64 value)
        {
            return (value * 1000).int_value;
        }

        public static Fix3 ToFix3(this Vector3 vector3)
        {
            return Fix3.New(vector3.x, vector3.y, vector3.z);
        }

        /// <summary>
        /// z is set to 0.
        /// </summary>
        public static Fix3 ToFix3(this Vector2 vector2)
        {
            return Fix3.New(vector2.x, vector2.y, 0);
        }

        /// <summary>
        /// Only x is multiplied, mirroring the offset by facing: x 2 with direct -1 becomes -2.
        /// </summary>
        public static Fix3 GetRealOffset(Fix3 offset, float direct)
        {
            offset.x = offset.x * direct;
            return offset;
        }

        /// <summary>
        /// Only the x distance is measured; y and z are ignored.
        /// </summary>
        public static Fix64 GetArea(Fix3 a, Fix3 b)
        {
            return (Fix64.Abs(a.x - b.x));
        }

        /// <summary>
        /// Forward accepts x2 within [x1, x1 + area], backward within [x1 - area, x1]. With x1 10
        /// and area 3, forward accepts 10 to 13.
        /// </summary>
        public static bool IsForwardArea(Fix64 x1, Fix64 x2, Fix64 area, bool isForward)
        {
            if (isForward)
            {
                return x2 >= x1 && x2 - x1 <= area;
            }
            else
            {
                return x2 <= x1 && x1 - x2 <= area;
            }
        }

        /// <summary>
        /// When dx is 0, returns ±90. A negative dx adds 180, so from (0,0) to (-1,1) gives -45 +
        /// 180 = 135.
        /// </summary>
        public static float GetDirection(Fix3 from, Fix3 to)
        {
            Fix3 f = to - from;
            if (f.x == 0)
            {
                return f.y >= 0 ? 90 : -90;
            }
            else if (f.x < 0)
            {
                return Mathf.Atan((f.y / f.x).flt_value) * Mathf.Rad2Deg + 180;
            }
            return Mathf.Atan((f.y / f.x).flt_value) * Mathf.Rad2Deg;
        }

        // 位置区域 x,y,z
        public static Fix3 Array2Vector(Fix64[] array)
        {
            // Missing components stay 0: [3] gives (3, 0, 0).
            Fix3 offset = Fix3.zero;
            if (array != null)
            {
                if (array.Length > 0)
                {
                    offset.x = array[0];
                }
                if (array.Length > 1)
                {
                    offset.y = array[1];
                }
                if (array.Length > 2)
                {
                    offset.z = array[2];
                }
            }
            return offset;
        }

        /// <summary>
        /// Same x test as IsForwardArea; the y gap is checked only when yDist &gt; 0.
        /// </summary>
        public static bool IsForwardRect(Fix3 pos1, Fix3 pos2, Fix64 area, bool isForward, Fix64 yDist)
        {
            bool valid = false;
            if (isForward)
            {
                valid = (pos2.x >= pos1.x && pos2.x - pos1.x <= area);
            }
            else
            {
                valid = (pos2.x <= pos1.x && pos1.x - pos2.x <= area);
            }

            if (yDist > 0 && valid)
            {
                valid = (Fix64.Abs(pos1.y - pos2.y) <= yDist);
            }
            return valid;
        }

        //判断一个线段是否与一个矩形相交(检测线段的端点是否在矩形内不是本算法的主要内容，预先检测)
        public static bool IsLineIntersectRectangle(Fix3 startPos, Fix3 endPos, Fix3 recPos, Fix64 width, Fix64 height)
        {
            Fix64 lineHeadx = startPos.x;
            Fix64 lineHeady = startPos.y;
            Fix64 lineTailx = endPos.x;
            Fix64 lineTaily = endPos.y;
            // width and height are half extents around recPos: recPos x 0 with width 2 spans -2 to
            // 2.
            Fix64 recLeft = recPos.x - width;
            Fix64 recUp = recPos.y + height;
            Fix64 recRight = recPos.x + width;
            Fix64 recBottom = recPos.y - height;

            //公式 ax+by>c 或 ax+by<c 表示点在直线某一侧
            Fix64 a = lineHeady - lineTaily;
            Fix64 b = lineTailx - lineHeadx;
            Fix64 c = lineHeadx * lineTaily - lineTailx * lineHeady;

            // Each test checks whether the line splits one diagonal's corners by the sign of
            // ax+by+c. If neither diagonal is split, the rectangle lies wholly on one side.
            if ((((a * recLeft + b * recUp + c >= 0 ) && (a * recRight + b * recBottom + c <= 0)) ||
                 ((a * recLeft + b * recUp + c <= 0 ) && (a * recRight + b * recBottom + c >= 0)) ||
                 ((a * recLeft + b * recBottom + c >= 0 ) && (a * recRight + b * recUp + c <= 0)) ||
                 ((a * recLeft + b * recBottom + c <= 0 ) && (a * recRight + b * recUp + c >= 0))))
            {
                // Swapping normalises the bounds when width or height is negative.
                if (recLeft > recRight)
                {
                    Fix64 t = recLeft;
                    recLeft = recRight;
                    recRight = t;
                }
                if (recUp < recBottom)
                {
                    Fix64 t = recUp;
                    recUp = recBottom;
                    recBottom = t;
                }

                //若线段与矩形不相交，则线段的两个端点必然在矩形顶顶点的同侧。（原理为凸包理论）
                if ((lineHeadx < recLeft && lineTailx < recLeft) || (lineHeadx > recRight && lineTailx > recRight) || (lineHeady > recUp && lineTaily > recUp) || (lineHeady < recBottom && lineTaily < recBottom))
                {
                    //在同侧
                    return false;
                }
                // The line crosses the rectangle and the segment's spans overlap it on both axes.
                return true;
            }
            return false;
        }
    }
}
