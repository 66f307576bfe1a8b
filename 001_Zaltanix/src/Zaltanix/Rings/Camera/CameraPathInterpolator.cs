/*
 * Moves a camera transform along a looping spline whose timing comes from the zoom-in node list,
 * and blends each frame between a zoom-in path and a zoom-out path by currentZoom. Nodes are added
 * to both lists, SetAutoCloseMode closes each list into a loop and pads it with one extra node at
 * each end, and Initialize aligns quaternion signs and records the playable time range. AddTime
 * advances currentTime and the shared segment index _currentIdx, wrapping around the loop, and
 * AddZoom changes the blend; both end in UpdateCamera. UpdateCamera evaluates a Catmull-Rom
 * position and a squad rotation on each list at the same index and lerps the two results. Both
 * lists are read with the zoom-in index, so the zoom-out list needs at least as many nodes.
 */
using System.Collections.Generic;
using Zaltanix.Rings.Util;
using UnityEngine;

namespace Zaltanix.Rings.Camera
{
    public class CameraPathInterpolator : MonoBehaviour
    {
        private List<SplineNode> _zoomInNodes  = new List<SplineNode>();
        private List<SplineNode> _zoomOutNodes = new List<SplineNode>();

        /// <summary>
        /// Index of the node that starts the current segment; valid values run from 1 to Count - 3
        /// because evaluation reads nodes idx-1 through idx+2.
        /// </summary>
        private int _currentIdx = 1;
        
        public float currentTime   { get; private set; }
        public float minTime       { get; private set; }
        public float maxTime       { get; private set; }
        public int   loopsLastAddition { get; private set; }
        public float currentZoom       { get; private set; }

        public void Initialize()
        {
            SetRotations();

            // After SetAutoCloseMode, index 1 is the first original node and Count - 2 is the
            // closing copy of it, so these two times bound one full loop.
            minTime = _zoomInNodes[1].Time;
            maxTime = _zoomInNodes[_zoomInNodes.Count - 2].Time;
        }

        public void Reset()
        {
            _zoomInNodes.Clear();
            _zoomOutNodes.Clear();
            
            _currentIdx = 1;
            currentTime = 0;
        }
        
        public void AddZoomInNode(Vector3 pos, Quaternion quat, float timeInSeconds)
        {
            _zoomInNodes.Add(new SplineNode(pos, quat, timeInSeconds));
        }

        public void AddZoomOutNode(Vector3 pos, Quaternion quat, float timeInSeconds)
        {
            _zoomOutNodes.Add(new SplineNode(pos, quat, timeInSeconds));
        }

        /// <summary>
        /// Moves currentTime by timeDelta and walks _currentIdx until nodes[idx].Time &lt;=
        /// currentTime &lt; nodes[idx+1].Time, wrapping over the loop and counting wraps in
        /// loopsLastAddition. The loops repeat, so a delta spanning several segments or loops walks
        /// through all of them.
        /// </summary>
        public void AddTime(float timeDelta)
        {
            currentTime += timeDelta;
            loopsLastAddition = 0;

            //Going Backward
            if (timeDelta < 0)
            {
                var currentNode = _zoomInNodes[_currentIdx];

                while (currentTime < currentNode.Time)
                {
                    if (_currentIdx > 1)
                    {
                        _currentIdx--;
                    }
                    else
                    {
                        // Wrapping backward jumps to the last segment and offsets by the loop end
                        // time; e.g. in the 7-node layout from original times 0,1,2,3 and joining
                        // time 4, idx 1 at time -0.5 becomes idx 4 at time 4 + (-0.5) = 3.5.
                        _currentIdx = _zoomInNodes.Count - 3;
                        currentTime = _zoomInNodes[_currentIdx + 1].Time + currentTime;
                        ++loopsLastAddition;
                    }

                    currentNode = _zoomInNodes[_currentIdx];
                }
            }
            //Going Forward
            else if (timeDelta > 0)
            {
                var nextNode = _zoomInNodes[_currentIdx + 1];

                while (currentTime >= nextNode.Time)
                {
                    if (_currentIdx < _zoomInNodes.Count - 3)
                    {
                        _currentIdx++;
                    }
                    else
                    {
                        // Wrapping forward subtracts the loop end time nodes[Count-2].Time; e.g.
                        // original times 0,1,2,3 with joining time 4 give a padded list of 7, so
                        // at idx 4 a time of 4.5 passes nodes[5].Time = 4 and becomes 0.5 at idx
                        // 1.
                        currentTime = currentTime - _zoomInNodes[_currentIdx + 1].Time;
                        _currentIdx = 1;
                        ++loopsLastAddition;
                    }

                    nextNode = _zoomInNodes[_currentIdx + 1];
                }
            }
                        
            UpdateCamera();
        }

        public void AddZoom(float zoomDelta)
        {
            var oldZoom = currentZoom;
            // Zoom stays in [0,1], 1 meaning the zoom-in path only and 0 the zoom-out path; e.g.
            // 0.9 + 0.3 clamps to 1, and a repeat call at 1 changes nothing and skips the camera
            // update.
            currentZoom = Mathf.Clamp01(currentZoom + zoomDelta);

            if (currentZoom != oldZoom)
            {
                UpdateCamera();
            }
        }

        /// <summary>
        /// ratio is the fraction through the current segment, e.g. time 2.5 between knots at 2 and
        /// 3 gives 0.5, which MathUtils.Ease reshapes before both curves use it. Knot times must
        /// strictly increase, since totalDelta is the divisor.
        /// </summary>
        public void UpdateCamera()
        {
            var deltaFromKnot   = currentTime - _zoomInNodes[_currentIdx].Time; //must be always positive
            var totalDelta      = _zoomInNodes[_currentIdx + 1].Time - _zoomInNodes[_currentIdx].Time; //must be always positive
            var ratio           = deltaFromKnot / totalDelta;
            var interpolated    = MathUtils.Ease(ratio, 0, 1); 

            transform.position = GetHermitePosition(_currentIdx, interpolated, currentZoom);
            transform.rotation = GetSquad(_currentIdx, interpolated, currentZoom);
        }

        private void SetRotations()
        {
            // Fewer than two nodes in either list is rejected before any sign alignment.
            if (_zoomInNodes.Count < 2 || _zoomOutNodes.Count < 2) 
                throw new System.Exception("Invalid number of points");
            
            SetRotations(_zoomInNodes);
            SetRotations(_zoomOutNodes);
        }

        /// <summary>
        /// Negating every component of a quaternion gives the same orientation; doing it whenever
        /// the dot product with the previous node is negative keeps neighbours in the same
        /// hemisphere so interpolation takes the short way between them.
        /// </summary>
        private void SetRotations(List<SplineNode> nodes)
        {
            for (int i = 1; i < nodes.Count; i++)
            {
                var current = nodes[i];
                var last    = nodes[i-1];
                
                if (Quaternion.Dot(current.Rot, last.Rot) < 0.0f)
                {
                    current.Rot.x = - current.Rot.x;
                    current.Rot.y = - current.Rot.y;
                    current.Rot.z = - current.Rot.z;
                    current.Rot.w = - current.Rot.w;
                }    
            }
        }

        public void SetAutoCloseMode(float joiningPointTime)
        {
            SetAutoCloseMode(joiningPointTime, _zoomInNodes);        
            SetAutoCloseMode(joiningPointTime, _zoomOutNodes);        
        }

        /// <summary>
        /// Appends a copy of node 0 stamped with joiningPointTime to close the loop, then adds one
        /// padding node at each end so the first and last real segments have neighbours for
        /// tangents. The front pad keeps node 0's time and lies from node 0 toward the last
        /// original node at the first segment's length; the back pad keeps the joining time and
        /// lies from node 0 toward node 1 at the last segment's length.
        /// </summary>
        private void SetAutoCloseMode(float joiningPointTime, List<SplineNode> nodes)
        {
            nodes.Add(new SplineNode(nodes[0]));
            nodes[nodes.Count - 1].Time = joiningPointTime;

            var dir01 = (nodes[1].Point - nodes[0].Point).normalized;
            var dir89 = (nodes[nodes.Count - 2].Point - nodes[nodes.Count-1].Point).normalized;
            var dist01 = (nodes[1].Point - nodes[0].Point).magnitude;
            var dist89 = (nodes[nodes.Count - 2].Point - nodes[nodes.Count-1].Point).magnitude;

            var node9 = new SplineNode(nodes[0]);
            node9.Point = nodes[0].Point + dir89 * dist01;

            var node_minus1 = new SplineNode(nodes[nodes.Count - 1]);
            node_minus1.Point = nodes[0].Point + dir01 * dist89;

            // Inserting at the front shifts every original node up by one, which is why playback
            // indices start at 1.
            nodes.Insert(0, node9);
            nodes.Add(node_minus1);
        }
        
        /// <summary>
        /// Exact 0 and 1 evaluate one list only; between them both are evaluated and blended from
        /// the zoom-out result toward the zoom-in result.
        /// </summary>
        private Quaternion GetSquad(int idxFirstPoint, float t, float zoom)
        {
            Quaternion outQuat;
            if (zoom == 1)
            {
                outQuat = GetSquad(idxFirstPoint, t, _zoomInNodes);
            }
            else if (zoom == 0)
            {
                outQuat = GetSquad(idxFirstPoint, t, _zoomOutNodes);
            }
            else
            {
                var quatA = GetSquad(idxFirstPoint, t, _zoomInNodes);
                var quatB = GetSquad(idxFirstPoint, t, _zoomOutNodes);
                outQuat = Quaternion.Lerp(quatB, quatA, zoom);
            }
            
            return outQuat;
        }

        /// <summary>
        /// quat0 and quat3 only shape the control quaternions a and b; the interpolation itself
        /// runs between quat1 and quat2.
        /// </summary>
        private Quaternion GetSquad(int idxFirstPoint, float t, List<SplineNode> nodes)
        {
            var quat0 = nodes[idxFirstPoint - 1].Rot;
            var quat1 = nodes[idxFirstPoint].Rot;
            var quat2 = nodes[idxFirstPoint + 1].Rot;
            var quat3 = nodes[idxFirstPoint + 2].Rot;

            Quaternion a = MathUtils.GetSquadIntermediate(quat0, quat1, quat2);
            Quaternion b = MathUtils.GetSquadIntermediate(quat1, quat2, quat3);

            return MathUtils.GetQuatSquad(t, quat1, quat2, a, b);
        }
                
        private Vector3 GetHermitePosition(int idxFirstPoint, float t, float zoom)
        {
            Vector3 outPos;
            if (zoom == 1)
            {
                outPos = GetHermitePosition(idxFirstPoint, t, _zoomInNodes);
            }
            else if (zoom == 0)
            {
                outPos = GetHermitePosition(idxFirstPoint, t, _zoomOutNodes);
            }
            else
            {
                var posA = GetHermitePosition(idxFirstPoint, t, _zoomInNodes);
                var posB = GetHermitePosition(idxFirstPoint, t, _zoomOutNodes);
                outPos = Vector3.Lerp(posB, posA, zoom);
            }
            
            return outPos;
        }
        
        /// <summary>
        /// Cubic Hermite with Catmull-Rom tangents (half the span across each knot's neighbours);
        /// weight a is 1 and b is 0 at t = 0, the reverse at t = 1, and at t = 0.5 a = b = 0.5, c =
        /// 0.125, d = -0.125.
        /// </summary>
        private Vector3 GetHermitePosition(int idxFirstPoint, float t, List<SplineNode> nodes)
        {
            var tt = t * t;
            var ttt = tt * t;

            var pos0 = nodes[idxFirstPoint - 1].Point;
            var pos2 = nodes[idxFirstPoint + 1].Point;
            var pos1 = nodes[idxFirstPoint].Point;
            var pos3 = nodes[idxFirstPoint + 2].Point;

            var tension = 0.5f;
            var a0 = tension * (pos2 - pos0);
            var a1 = tension * (pos3 - pos1);
            var a = 2f * ttt - 3f * tt + 1;
            var b = -2f * ttt + 3f * tt;
            var c = ttt - 2f * tt + t;
            var d = ttt - tt;

            return a * pos1 + b * pos2 + c * a0 + d * a1;
        }
        
        /// <summary>
        /// Finds the segment for an arbitrary time without touching _currentIdx: the loop stops at
        /// the first node from index 1 whose time exceeds timeParam, and the segment starts one
        /// before it. E.g. with padded times 0,0,1,2,3,4,4 and timeParam 1.5 the loop stops at
        /// index 3 (time 2), so knot 2 spans 1 to 2 at fraction 0.5.
        /// </summary>
        public Vector3 GetHermiteAtTime(float timeParam, float zoomParam)
        {
            //Find current section (current knot pt)
            var idxFirstPoint = 1;
            for (; idxFirstPoint < _zoomInNodes.Count - 2; idxFirstPoint++)
            {
                if (_zoomInNodes[idxFirstPoint].Time > timeParam)
                {
                    break;
                }
            }
            var knotIdx = idxFirstPoint - 1;
            
            //Determine where in the curve we are
            var time_idx = (timeParam - _zoomInNodes[knotIdx].Time) / (_zoomInNodes[knotIdx + 1].Time - _zoomInNodes[knotIdx].Time);
            time_idx = MathUtils.Ease(time_idx, 0, 1);

            //Calculate position
            return GetHermitePosition(knotIdx, time_idx, zoomParam);
        }
    }
}
