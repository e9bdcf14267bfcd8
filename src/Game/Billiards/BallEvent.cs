/*
 * Defines string keys for the message broadcaster and one small data struct. The keys fall into
 * groups: cue aiming and shot input, free-ball placement, Server_ keys, Single_ keys for
 * single-player layouts, and cue setting keys. BallManager, PocketBalls and the single-player ball
 * lists broadcast several of them, and those calls fix the arguments that listeners receive.
 */
using UnityEngine;

namespace Game.Billiards
{
    //事件名添加在这里
    /// <summary>
    /// Event names used as message keys; a listener only fires if its key string matches
    /// exactly, so renaming a value breaks every subscriber that uses the literal.
    /// </summary>
    public class BallEvent
    {
        public const string Single_Update = "Single_Update";
        public const string Billiards_Cue_Drag = "Billiards_Cue_Drag";
        public const string Quick_Cue_Vector = "Quick_Cue_Vector";
        public const string Rotate_Cue_Vector = "Rotate_Cue_Vector";
        public const string Adjust_Cue_Vector = "Adjust_Cue_Vector";
        public const string Adjust_Shoot_Point = "Adjust_Shoot_Point";
        public const string Adjust_Shoot_Power = "Adjust_Shoot_Power";
        public const string Play_Shoot_Ball = "Play_Shoot_Ball";
        /// <summary>
        /// PocketBalls broadcasts this with one bool. It is false when the ball went to the common
        /// list, and true once groups are set or after DivideBalls.
        /// </summary>
        public const string Basket_Divide = "Basket_Divide";
        public const string Viseble_AimLine = "Viseble_AimLine";
        public const string Freedom_Move = "Freedom_Move";
        public const string Freedom_Drag = "Freedom_Drag";
        public const string Freedom_Active = "Freedom_Active";

        /// <summary>
        /// The BallManager.gameState setter broadcasts GameState_Changed with no arguments.
        /// Ball_In_Pocket carries the ball number and the pocket number as two ints.
        /// </summary>
        public const string GameState_Changed = "GameState_Changed";
        public const string Ball_In_Pocket = "Ball_In_Pocket";
        public const string Server_Cue_Vector = "Server_Cue_Vector";
        public const string Server_Show_Cue = "Server_Show_Cue";
        public const string Server_Hide_Cue = "Server_Hide_Cue";
        public const string Server_Freedom_Move = "Server_Freedom_Move";
        public const string Server_Freedom_Drag = "Server_Freedom_Drag";
        public const string Server_GetInfo_CueAndWhiteBall = "Server_GetInfo_CueAndWhiteBall";
        public const string Server_CueAndLine_Alpha = "Server_CueAndLine_Alpha";
        public const string Server_NoSeatPromt_Active = "Server_NoSeatPromt_Active";

        public const string Single_Layout_Balls = "Single_Layout_Balls";
        /// <summary>
        /// Single_ObstructBall_Move is sent with true. Single_PickUp_Ball carries the LogicalBall
        /// being put back on the table.
        /// </summary>
        public const string Single_ObstructBall_Move = "Single_ObstructBall_Move";
        public const string Single_PickUp_Ball = "Single_PickUp_Ball";
        public const string Set_Target_Prompt = "Set_Target_Prompt";
        public const string Set_Select_Effct = "Set_Select_Effct";
        public const string Active_CueFire = "Active_CueFire";
        public const string Active_Cue_And_Aim = "Active_Cue_And_Aim";
        public const string Play_PutBall_Anima = "Play_PutBall_Anima";
        public const string Set_Ball_Target_Promt = "Set_Ball_Target_Promt";

        /// <summary>
        /// The BallManager.usingCueName setter broadcasts Set_Using_Cue with no arguments. The aim
        /// line, power and spin setters broadcast nothing.
        /// </summary>
        public const string Set_Using_Cue = "Set_Using_Cue";
        public const string Set_Cue_AimLine = "Set_Cue_AimLine";
        public const string Set_Cue_Power = "Set_Cue_Power";
        public const string Set_Cue_Spin = "Set_Cue_Spin";
    }

    /// <summary>
    /// Value type holding a position and a ball number; being a struct, it is copied on assignment.
    /// </summary>
    public struct TouchPointNearData
    {
        public Vector3 Pos { get; set; }
        public uint ballNumber { get; set; }
    }
}
