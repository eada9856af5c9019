using System.Collections.Generic;
using UnityEngine;

namespace Com.BriroRex.Pyramids
{
    /// <summary>
    /// Frames the level, follows and zooms on a crown until it is taken, and moves up with each built
    /// row.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class CameraFollow : MonoBehaviour
    {
        private Vector3 levelPosition;
        private float levelSize;
        private float offset;

        private Transform target;
        private float targetSize;
        private float followTime;

        private Vector3 fromPosition;
        private float fromSize;
        private float moveStart;
        private float moveTime;

        private void Awake()
        {
            levelPosition = transform.position;
            levelSize = GetComponent<Camera>().orthographicSize;
            Crown.ZoomEvent += Crown_Zoom;
            Crown.stopEvent += Crown_Stop;
            Pyramid.OnLineBuild += Pyramid_OnLineBuild;
        }

        /// <summary>
        /// The width fills the view; offset is the height kept above the last built row.
        /// </summary>
        public void InitCamera(float width, float offset)
        {
            this.offset = offset;
            levelSize = width / (2 * GetComponent<Camera>().aspect);
            GetComponent<Camera>().orthographicSize = levelSize;
        }

        private void Update()
        {
            Camera camera = GetComponent<Camera>();
            Vector3 toPosition = target ? target.position : levelPosition;
            toPosition.z = levelPosition.z;
            float progress = moveTime > 0 ? (Time.time - moveStart) / moveTime : 1;

            transform.position = Vector3.Lerp(fromPosition, toPosition, progress);
            camera.orthographicSize = Mathf.Lerp(fromSize, target ? targetSize : levelSize, progress);
        }

        private void StartMove(float time)
        {
            fromPosition = transform.position;
            fromSize = GetComponent<Camera>().orthographicSize;
            moveStart = Time.time;
            moveTime = time;
        }

        private void Crown_Zoom(Transform crown, float zoom, float followTime)
        {
            StartMove(followTime);
            this.followTime = followTime;
            target = crown;
            targetSize = zoom;
        }

        private void Crown_Stop()
        {
            StartMove(followTime);
            target = null;
        }

        private void Pyramid_OnLineBuild(List<PCell> row)
        {
            levelPosition.y = row[0].gridCell.Position.y + offset;
            if (!target)
            {
                StartMove(followTime);
            }
        }

        private void OnDestroy()
        {
            Crown.ZoomEvent -= Crown_Zoom;
            Crown.stopEvent -= Crown_Stop;
            Pyramid.OnLineBuild -= Pyramid_OnLineBuild;
        }
    }
}
