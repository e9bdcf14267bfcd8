using UnityEngine;

namespace Game.Billiards
{
    /// <summary>
    /// Aim line and guide-path points filled by DoCollimation; one instance is reused, so callers
    /// get the same object each time.
    /// </summary>
    public class CollimationData
    {
        public Engine.LogicalBall targetBall;

        /// <summary>
        /// 远点位置
        /// </summary>
        public Vector3 signBallPos;

        /// <summary>
        ///动画开始显示位置
        /// </summary>
        public Vector3 shootStartPos;

        /// <summary>
        /// 动画结束位置
        /// </summary>
        public Vector3 shootEndingPos;

        /// <summary>
        /// 白球路径线开始位置
        /// </summary>
        public Vector3 whiteStartPos;

        /// <summary>
        /// 白球路径线结束位置
        /// </summary>
        public Vector3 whiteEndingPos;

        /// <summary>
        /// 目标球路径线开始位置
        /// </summary>
        public Vector3 targetStartPos;

        /// <summary>
        /// 目标球路径线结束位置
        /// </summary>
        public Vector3 targetEndingPos;
    }
}
