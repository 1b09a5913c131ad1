/*
 * Drives the player's avatar across a grid of cells and keeps three positions in step: the grid
 * cell (mPosX, mPosY), a fine coordinate (mX, mY) stepped every update, and the 3D world matrix
 * handed to the shared avatar renderer. Move, MoveExit and transport only queue a target and set a
 * state. Update then advances a state machine once per frame. It turns in 10-degree steps first
 * when the facing must change, with the follow-up state held in mNextState, then walks, jumps or
 * teleports until the fine coordinate equals the target cell's value, where the cell is committed
 * and the rune cleared. Animate runs at the start of every Update and swaps between random idle
 * clips and the walk or jump clip.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Storage;
using Helpers;

namespace AvatarQuest
{
    public class cKeko : hRender
    {
        private const int OFFSETX = 0;
        private const int OFFSETY = 0;

        private const float CameraDefaultArc = (float)Math.PI / 10.0f;      // 18 degrees.
        private const float CameraDefaultRotation = (float)Math.PI;         // 180 degrees.
        private const float CameraDefaultDistance = 2.5f;                   // 2.5 meters.

        /// <summary>
        /// Idle1 to Idle4 index idleAnimations 0 to 3, and Walk and Jump, minus 4, index
        /// customAnimations 0 and 1.
        /// </summary>
        private enum AnimationType { Idle1, Idle2, Idle3, Idle4, Walk, Jump };

        /// <summary>
        /// Current step of the movement state machine; mNextState holds the state to enter once a
        /// ROTATING turn reaches mNextRotation.
        /// </summary>
        private hStaticVars.EnumKekoState mState;
        private hStaticVars.EnumKekoState mNextState;
        /// <summary>
        /// Direction of the current or last move: Update steps mX or mY by its sign, and MoveExit
        /// reads it to decide whether a turn is needed.
        /// </summary>
        private hStaticVars.EnumKekoDirection mDirection;
        /// <summary>
        /// Rune tied to the pending move: clear() runs when a walk or jump lands and clear2() when
        /// a teleport arrives, and null skips both.
        /// </summary>
        private cRune mRune;

        /// <summary>
        /// Grid cell the avatar stands in, changed only when a move, jump or teleport completes, so
        /// during motion it still holds the cell of departure.
        /// </summary>
        private int mPosX;
        private int mPosY;
        /// <summary>
        /// Target cell of the queued move; MoveExit sets the row to -1, one row above row 0.
        /// </summary>
        private int mNextPosX;
        private int mNextPosY;
        /// <summary>
        /// Start cell recorded in Initialize, which initPosition restores.
        /// </summary>
        private int mPosInitX;
        private int mPosInitY;

        /// <summary>
        /// Fine coordinate, equal to cell * SIZE + startX or startY at rest; walking moves it 1 per
        /// update and jumping 2, and arrival is detected by exact equality with the target cell's
        /// value.
        /// </summary>
        private int mX;
        private int mY;

        /// <summary>
        /// Facing in degrees: 180 is up the screen (forward -Z), 90 right (+X), 270 left (-X), and
        /// 0 or 360 down (+Z); steps of 10 reach the multiple-of-90 targets exactly, which
        /// ROTATING's equality test relies on.
        /// </summary>
        private int mRotation;
        private int mNextRotation;

        private float cameraArc = CameraDefaultArc;             // Rotation in the vertical plane.
        private float cameraRotation = CameraDefaultRotation;   // Rotation in the horizontal plane.
        private float cameraDistance = CameraDefaultDistance;   // How far away from the model we are.

        /// <summary>
        /// Avatar world transform, built in initPosition and afterwards only changed step by step:
        /// turns rewrite its axes, moves add to Translation, and each change is pushed to the
        /// shared avatarRenderer.
        /// </summary>
        private Matrix world;
        private Matrix view;
        private Matrix projection;
        /// <summary>
        /// Pose from the last Animate call; it stays null until the first Update, so Draw skips the
        /// avatar until then.
        /// </summary>
        private IList<Matrix> currentBoneTransforms;

        private Random random = new Random();
        private AnimationType currentType;

        /// <summary>
        /// Starts in column OFFSETX of row posY; Initialize records this cell as the reset point.
        /// </summary>
        public cKeko(Game game, int posY)
            : base(game)
        {

            mPosX = OFFSETX;
            mPosY = posY;
        }

        /// <summary>
        /// Allows the game component to perform any initialization it needs to before starting
        /// to run.  This is where it can query for any required services and load content.
        /// </summary>
        public override void Initialize()
        {
            // initPosition, run from LoadContent and MoveStart, returns the avatar to this cell.
            mPosInitX = OFFSETX;
            mPosInitY = mPosY;

            base.Initialize();

        }

        /// <summary>
        /// LoadContent will be called once per game and is the place to load
        /// all of your content.
        /// </summary>
        protected override void LoadContent()
        {
            PlayRandomIdle();

            // 45-degree field of view with the viewport's aspect ratio, and near and far planes at
            // 0.01 and 200.
            projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45.0f),
                        Game.GraphicsDevice.Viewport.AspectRatio,
                        0.01f, 200.0f);

            hStaticVars.avatarRenderer.Projection = projection;
            initPosition();

            // The camera sits above the scene at (0, 10, 4), looks at the origin and takes -Z as
            // screen up, so world +X reads as right and +Z as down, which matches the facing
            // convention of mRotation.
            hStaticVars.avatarRenderer.View = Matrix.CreateLookAt(new Vector3(0, 10, 4), Vector3.Zero, new Vector3(0, 0, -1));
        }

        /// <summary>
        /// Restores the start cell and facing and rebuilds the world matrix from identity, so
        /// offsets added by earlier moves are discarded.
        /// </summary>
        public void initPosition()
        {
            mPosX = mPosInitX;
            mPosY = mPosInitY;

            // Odd fine coordinates are rounded up to even, the same parity rule JUMPING applies
            // before its 2-unit steps.
            mX = mPosX * hStaticVars.SIZE + hStaticVars.startX;
            mY = mPosY * hStaticVars.SIZE + hStaticVars.startY;
            if (mX % 2 == 1)
            { mX++; }
            if (mY % 2 == 1)
            { mY++; }
            mRotation = 180;

            mState = hStaticVars.EnumKekoState.STANDBY;
            mDirection = hStaticVars.EnumKekoDirection.UP;

            Vector3 despla = Vector3.Zero;
            // With Forward (0,0,-1), Right = Forward x Up gives (1,0,0) and Up = Right x Forward
            // gives (0,1,0), an upright model facing up the screen to match rotation 180.
            world = Matrix.Identity;
            Vector3 forward = world.Forward;
            forward.X = 0;
            forward.Y = 0;
            forward.Z = -1;
            world.Forward = forward;
            world.Right = Vector3.Cross(world.Forward, Vector3.Up);
            world.Right = Vector3.Normalize(world.Right);
            world.Up = Vector3.Cross(world.Right, world.Forward);
            world.Up = Vector3.Normalize(world.Up);

            // Shifts the model along -X and then along +Z by offsets computed from startX and
            // startY, scaled by 0.0119 and 0.0128.
            forward.X = -1;
            forward.Y = 0;
            forward.Z = 0;
            despla = forward * (float)((0.0119) * (640 - hStaticVars.startX - 32));
            world.Translation += despla;
            forward.X = 0;
            forward.Y = 0;
            forward.Z = 1;
            despla = forward * (float)((0.0128) * (360 - hStaticVars.startY + 32));
            world.Translation += despla;
            hStaticVars.avatarRenderer.World = world;

            PlayRandomIdle();
        }

        public int getPosX()
        {
            return mPosX;
        }

        public int getPosY()
        {
            return mPosY;
        }

        public hStaticVars.EnumKekoState getState()
        {
            return mState;
        }

        public hStaticVars.EnumKekoDirection getDirection()
        {
            return mDirection;
        }

        private void rotate(int grades)
        {
            mRotation += grades;
        }

        private void moveX(int posX)
        {
            mX += posX;
        }

        private void moveY(int posY)
        {
            mY += posY;
        }

        /// <summary>
        /// Queues a teleport. The avatar first spins a full turn in ROTATING (target mRotation +
        /// 360), then TRANSPORT moves it and queues a second full spin before STANDBY.
        /// </summary>
        public void transport(int posX, int posY, cRune rune)
        {
            hSound.Play(hSound.Sounds.Teleport);
            mRune = rune;
            mNextPosX = posX;
            mNextPosY = posY;
            mNextRotation = mRotation + 360;
            mState = hStaticVars.EnumKekoState.ROTATING;
            mNextState = hStaticVars.EnumKekoState.TRANSPORT;
        }

        /// <summary>
        /// Queues a one-cell walk or a jump toward (posX, posY); a column change is checked before
        /// a row change, so only one axis is used even if both differ.
        /// </summary>
        public void Move(int posX, int posY, cRune rune, bool jump)
        {
            mRune = rune;
            if (posX > mPosX)
            {
                // Turning right from 360 would step down through 270 and 180, so resetting to 0
                // makes it a +90 turn; the left case mirrors this by lifting 0 to 360.
                mNextRotation = 90;
                if (mRotation == 360)
                { mRotation = 0; }
                mDirection = hStaticVars.EnumKekoDirection.RIGHT;
            }
            else if (posX < mPosX)
            {
                mNextRotation = 270;
                if (mRotation == 0)
                { mRotation = 360; }
                mDirection = hStaticVars.EnumKekoDirection.LEFT;
            }
            else if (posY > mPosY)
            {
                // Down is 0 or 360, whichever lies nearer: from 270 it turns up to 360, and from
                // 90 or 180 it turns down to 0.
                if (mRotation > 180)
                {
                    mNextRotation = 360;
                }
                else
                {
                    mNextRotation = 0;
                }
                mDirection = hStaticVars.EnumKekoDirection.DOWN;
            }
            else if (posY < mPosY)
            {
                mNextRotation = 180;
                mDirection = hStaticVars.EnumKekoDirection.UP;
            }
            mNextPosX = posX;
            mNextPosY = posY;

            // Walks start in PREMOVING, which hands over to MOVING 44 units before arrival; jumps
            // go straight to JUMPING.
            if (jump)
            {
                hSound.Play(hSound.Sounds.Jump);
                mState = hStaticVars.EnumKekoState.JUMPING;
                PlayOtherAnimation(1);
            }
            else
            {
                mState = hStaticVars.EnumKekoState.PREMOVING;
                PlayOtherAnimation(0);
            }
            // When the facing must change, the walk or jump state is parked in mNextState and the
            // avatar turns first while an idle clip plays; Update restarts the walk or jump clip
            // once the turn ends.
            if (mRotation != mNextRotation)
            {
                PlayRandomIdle();
                mNextState = mState;
                mState = hStaticVars.EnumKekoState.ROTATING;
            }
            hVibration.setVibration(hStaticVars.playerIndex, 0.15f, 0.2f, 200);
        }

        /// <summary>
        /// Leaves through the top of the grid: the target row is -1 and the column stays as it is,
        /// so only the UP branches of Update apply; a plain walk enters MOVING directly and no rune
        /// is cleared on arrival.
        /// </summary>
        public void MoveExit(bool jump)
        {
            mRune = null;
            if (jump)
            {
                hSound.Play(hSound.Sounds.Jump);
                mState = hStaticVars.EnumKekoState.JUMPING;
                PlayOtherAnimation(1);
            }
            else
            {
                mState = hStaticVars.EnumKekoState.MOVING;
                PlayOtherAnimation(0);
            }
            // Turns only when the last move was not UP, and ROTATING restores the saved state
            // afterwards.
            if (mDirection != hStaticVars.EnumKekoDirection.UP)
            {
                mNextRotation = 180;
                mNextState = mState;
                mState = hStaticVars.EnumKekoState.ROTATING;
                PlayRandomIdle();
            }
            mDirection = hStaticVars.EnumKekoDirection.UP;
            mNextPosY = -1;
            hVibration.setVibration(hStaticVars.playerIndex, 0.15f, 0.2f, 300);
        }

        /// <summary>
        /// Resets cell, facing and world matrix through initPosition; the result is always true.
        /// </summary>
        public bool MoveStart()
        {
            initPosition();
            hVibration.setVibration(hStaticVars.playerIndex, 0.15f, 0.2f, 400);
            return true;
        }

        /// <summary>
        /// Advances the active clip by the frame's elapsed time and stores its pose. Idle clips and
        /// the jump clip are checked against their Length, and reaching it swaps in a new random
        /// idle. The walk clip is updated with true and never checked for an end, so it runs until
        /// a state change replaces it.
        /// </summary>
        private void Animate(GameTime gameTime)
        {
            bool finished = false;
            // Set up the animation matrices for a looped animation.
            if ((currentType >= AnimationType.Idle1)
                && (currentType <= AnimationType.Idle4))
            {
                hStaticVars.idleAnimations[(int)currentType].Update(gameTime.ElapsedGameTime, false);
                currentBoneTransforms = hStaticVars.idleAnimations[(int)currentType].BoneTransforms;
                if (hStaticVars.idleAnimations[(int)currentType].CurrentPosition == hStaticVars.idleAnimations[(int)currentType].Length)
                { finished = true; }
            }
            else
            {
                if (currentType == AnimationType.Walk)
                {
                    hStaticVars.customAnimations[0].Update(gameTime.ElapsedGameTime, true);
                    currentBoneTransforms = hStaticVars.customAnimations[0].BoneTransforms;
                }
                else
                {
                    // Jump is enum value 5, so this reads customAnimations[1].
                    int animationIndex = (int)currentType - 4;
                    hStaticVars.customAnimations[animationIndex].Update(gameTime.ElapsedGameTime, false);
                    currentBoneTransforms = hStaticVars.customAnimations[animationIndex].BoneTransforms;
                    if (hStaticVars.customAnimations[animationIndex].CurrentPosition == ((CustomAvatarAnimation.CustomAvatarAnimationData)hStaticVars.customAnimations[animationIndex]).Length)
                    { finished = true; }
                }
            }
            if (finished)
            {
                PlayRandomIdle();
            }
        }

        /// <summary>
        /// Runs Animate, then one step of the state machine; in each moving state the fine
        /// coordinate and the world matrix advance together by one frame's amount.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            Animate(gameTime);

            switch (mState)
            {
                case (hStaticVars.EnumKekoState.ROTATING):
                    // A turn ends only on exact equality; entering the saved state restarts its
                    // clip because an idle played during the turn.
                    if (mRotation == mNextRotation)
                    {
                        mState = mNextState;
                        switch (mState)
                        {
                            case (hStaticVars.EnumKekoState.PREMOVING):
                                PlayOtherAnimation(0);
                                break;
                            case (hStaticVars.EnumKekoState.MOVING):
                                PlayOtherAnimation(0);
                                break;
                            case (hStaticVars.EnumKekoState.JUMPING):
                                PlayOtherAnimation(1);
                                break;
                        }
                    }
                    else
                    {
                        // Each 10-degree step nudges Forward by a ninth on X and Z, so a 90-degree
                        // turn takes 9 updates.
                        if (mRotation < mNextRotation)
                        {
                            mRotation += 10;
                            UpdateAvatarMovement(5);
                        }
                        else
                        {
                            mRotation -= 10;
                            UpdateAvatarMovement(-5);
                        }
                    }
                    // Keeps mRotation below 360 after a teleport spin, wrapping once the step to
                    // 360 has set the facing, so the next step turns from 0; both values are
                    // shifted by the same 360 so the pending target stays reachable. Example: 180
                    // spun to 540 ends at 180 again once wrapped.
                    if (mRotation >= 360)
                    { mRotation -= 360; mNextRotation -= 360; }
                    break;
                // Steps one unit per update and switches to MOVING 44 units short of the target.
                // Example: moving UP from row 3 to row 2 with SIZE 64 and startY 0 starts mY at
                // 192 and switches at 172.
                case (hStaticVars.EnumKekoState.PREMOVING):
                    UpdateAvatarMovement(0);
                    switch (mDirection)
                    {
                        case (hStaticVars.EnumKekoDirection.UP):
                            mY--;
                            if (mY == mNextPosY * hStaticVars.SIZE + hStaticVars.startY + 44)
                            {
                                mState = hStaticVars.EnumKekoState.MOVING;
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.DOWN):
                            mY++;
                            if (mY == mNextPosY * hStaticVars.SIZE + hStaticVars.startY - 44)
                            {
                                mState = hStaticVars.EnumKekoState.MOVING;
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.LEFT):
                            mX--;
                            if (mX == mNextPosX * hStaticVars.SIZE + hStaticVars.startX + 44)
                            {
                                mState = hStaticVars.EnumKekoState.MOVING;
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.RIGHT):
                            mX++;
                            if (mX == mNextPosX * hStaticVars.SIZE + hStaticVars.startX - 44)
                            {
                                mState = hStaticVars.EnumKekoState.MOVING;
                            }
                            break;
                    }
                    break;
                // Arrival commits only the axis that moved, returns to an idle clip and STANDBY,
                // and clears the rune if one was given.
                case (hStaticVars.EnumKekoState.MOVING):
                    UpdateAvatarMovement(0);
                    switch (mDirection)
                    {
                        case (hStaticVars.EnumKekoDirection.UP):
                            mY--;
                            if (mY == mNextPosY * hStaticVars.SIZE + hStaticVars.startY)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosY = mNextPosY;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.DOWN):
                            mY++;
                            if (mY == mNextPosY * hStaticVars.SIZE + hStaticVars.startY)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosY = mNextPosY;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.LEFT):
                            mX--;
                            if (mX == mNextPosX * hStaticVars.SIZE + hStaticVars.startX)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosX = mNextPosX;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.RIGHT):
                            mX++;
                            if (mX == mNextPosX * hStaticVars.SIZE + hStaticVars.startX)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosX = mNextPosX;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                    }
                    break;
                // Odd coordinates are rounded up to even first, because steps of 2 with an
                // equality test would pass an even target from an odd start.
                case (hStaticVars.EnumKekoState.JUMPING):
                    if (mX % 2 == 1)
                    { mX++; }
                    if (mY % 2 == 1)
                    { mY++; }

                    // The model moves only while less than one SIZE remains to the target, at
                    // 0.0528 per 2-unit step for vertical facings; that is twice the walk rate, so
                    // over that last SIZE it covers as much model distance as walking 2 * SIZE
                    // units.
                    switch (mDirection)
                    {
                        case (hStaticVars.EnumKekoDirection.UP):
                            if (mY < mNextPosY * hStaticVars.SIZE + hStaticVars.SIZE + hStaticVars.startY)
                            {
                                UpdateAvatarJump();
                            }
                            mY -= 2;
                            if (mY == mNextPosY * hStaticVars.SIZE + hStaticVars.startY)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosY = mNextPosY;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.DOWN):
                            if (mY > mNextPosY * hStaticVars.SIZE - hStaticVars.SIZE + hStaticVars.startY)
                            {
                                UpdateAvatarJump();
                            }
                            mY += 2;
                            if (mY == mNextPosY * hStaticVars.SIZE + hStaticVars.startY)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosY = mNextPosY;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.LEFT):
                            if (mX < mNextPosX * hStaticVars.SIZE + hStaticVars.SIZE + hStaticVars.startX)
                            {
                                UpdateAvatarJump();
                            }
                            mX -= 2;
                            if (mX == mNextPosX * hStaticVars.SIZE + hStaticVars.startX)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosX = mNextPosX;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                        case (hStaticVars.EnumKekoDirection.RIGHT):
                            if (mX > mNextPosX * hStaticVars.SIZE - hStaticVars.SIZE + hStaticVars.startX)
                            {
                                UpdateAvatarJump();
                            }
                            mX += 2;
                            if (mX == mNextPosX * hStaticVars.SIZE + hStaticVars.startX)
                            {
                                PlayRandomIdle();
                                mState = hStaticVars.EnumKekoState.STANDBY;
                                mPosX = mNextPosX;
                                if (mRune != null)
                                {
                                    mRune.clear();
                                }
                            }
                            break;
                    }
                    break;
                // Reached after the first full spin. UpdateAvatarTransport must run before mPosX
                // and mPosY are overwritten, since it measures the jump from them; then the fine
                // coordinate snaps to the new cell and a second full spin leads to STANDBY.
                case (hStaticVars.EnumKekoState.TRANSPORT):
                    if (mRune != null)
                    {
                        mRune.clear2();
                    }
                    UpdateAvatarTransport();
                    mPosX = mNextPosX;
                    mPosY = mNextPosY;
                    mY = mPosY * hStaticVars.SIZE + hStaticVars.startY;
                    mX = mPosX * hStaticVars.SIZE + hStaticVars.startX;
                    mNextRotation = mRotation + 360;
                    mState = hStaticVars.EnumKekoState.ROTATING;
                    mNextState = hStaticVars.EnumKekoState.STANDBY;
                    break;
                // Snaps the cell and the fine coordinate to the pending target without moving the
                // model, then passes through ROTATING to STANDBY using whatever mNextRotation is
                // pending.
                case (hStaticVars.EnumKekoState.RESTART):
                    mPosX = mNextPosX;
                    mPosY = mNextPosY;
                    mY = mPosY * hStaticVars.SIZE + hStaticVars.startY;
                    mX = mPosX * hStaticVars.SIZE + hStaticVars.startX;
                    mState = hStaticVars.EnumKekoState.ROTATING;
                    mNextState = hStaticVars.EnumKekoState.STANDBY;
                    break;
            }
            base.Update(gameTime);
        }

        /// <summary>
        /// Allows the game component to draw itself.
        /// </summary>
        /// <param name="gameTime">Provides a snapshot of timing values.</param>
        public override void Draw(GameTime gameTime)
        {
            // Render the skinned mesh.
            if(hStaticVars.avatarRenderer != null && currentBoneTransforms != null)
            {
                hStaticVars.avatarRenderer.Draw(currentBoneTransforms, hStaticVars.customExpression);
            }

            base.Draw(gameTime);
        }

        /// <summary>
        /// Moves the model in one go by the cell difference, 0.0132 * SIZE world units per row
        /// along Z and 0.0118 * SIZE per column along X, the totals that walking reaches one unit
        /// at a time. Example: with SIZE 64, going from row 5 to row 2 adds about -2.53 to Z.
        /// </summary>
        private void UpdateAvatarTransport()
        {
            Vector3 despla = Vector3.Zero;
            Vector3 forward = world.Forward;
            forward.X = 0;
            forward.Y = 0;
            int calc;
            if (mNextPosY > mPosY)
            {
                calc = mNextPosY - mPosY;
                forward.Z = 1;
            }
            else
            {
                calc = mPosY - mNextPosY;
                forward.Z = -1;
            }
            despla = forward * (float)(0.0132 * hStaticVars.SIZE * calc);
            world.Translation += despla;

            forward.Y = 0;
            forward.Z = 0;
            if (mNextPosX > mPosX)
            {
                calc = mNextPosX - mPosX;
                forward.X = 1;
            }
            else
            {
                calc = mPosX - mNextPosX;
                forward.X = -1;
            }
            despla = forward * (float)(0.0118 * hStaticVars.SIZE * calc);
            world.Translation += despla;
            hStaticVars.avatarRenderer.World = world;

            PlayRandomIdle();
        }

        /// <summary>
        /// A nonzero argument turns the model by rewriting Forward for the current mRotation, and
        /// only its sign is read; zero moves the model one unit along Forward instead.
        /// </summary>
        private void UpdateAvatarMovement(int rotate)
        {
            if (rotate != 0)
            {
                Vector3 forward = world.Forward;
                // For rising angles each quarter has its own nudge, and the quarter's end angle
                // snaps Forward to the exact axis. Example: from 180, steps 190 to 260 take
                // (0,0,-1) to (-8/9,0,-1/9), and 270 sets (-1,0,0).
                if (rotate > 0)
                {
                    forward.Y = 0;
                    if (mRotation > 270)
                    {
                        if (mRotation == 360)
                        {
                            forward.X = 0;
                            forward.Z = 1;
                        }
                        else
                        {
                            forward.X = forward.X + 0.11111111F;
                            forward.Z = forward.Z + 0.11111111F;
                        }
                    }
                    else if (mRotation > 180)
                    {
                        if (mRotation == 270)
                        {
                            forward.X = -1;
                            forward.Z = 0;
                        }
                        else
                        {
                            forward.X = forward.X - 0.11111111F;
                            forward.Z = forward.Z + 0.11111111F;
                        }
                    }
                    else if (mRotation > 90)
                    {
                        if (mRotation == 180)
                        {
                            forward.X = 0;
                            forward.Z = -1;
                        }
                        else
                        {
                            forward.X = forward.X - 0.11111111F;
                            forward.Z = forward.Z - 0.11111111F;
                        }
                    }
                    else
                    {
                        if (mRotation == 90)
                        {
                            forward.X = 1;
                            forward.Z = 0;
                        }
                        else
                        {
                            forward.X = forward.X + 0.11111111F;
                            forward.Z = forward.Z - 0.11111111F;
                        }
                    }
                }
                else
                {
                    // Falling angles mirror this, with ranges that include their lower bound so
                    // the arrival angle snaps. Example: 180 down to 90 moves (0,0,-1) through
                    // (1/9,0,-8/9) to (1,0,0).
                    forward.Y = 0;
                    if (mRotation >= 270)
                    {
                        if (mRotation == 270)
                        {
                            forward.X = -1;
                            forward.Z = 0;
                        }
                        else
                        {
                            forward.X = forward.X - 0.11111111F;
                            forward.Z = forward.Z - 0.11111111F;
                        }
                    }
                    else if (mRotation >= 180)
                    {
                        if (mRotation == 180)
                        {
                            forward.X = 0;
                            forward.Z = -1;
                        }
                        else
                        {
                            forward.X = forward.X + 0.11111111F;
                            forward.Z = forward.Z - 0.11111111F;
                        }
                    }
                    else if (mRotation >= 90)
                    {
                        if (mRotation == 90)
                        {
                            forward.X = 1;
                            forward.Z = 0;
                        }
                        else
                        {
                            forward.X = forward.X + 0.11111111F;
                            forward.Z = forward.Z + 0.11111111F;
                        }
                    }
                    else
                    {
                        if (mRotation == 0)
                        {
                            forward.X = 0;
                            forward.Z = 1;
                        }
                        else
                        {
                            forward.X = forward.X - 0.11111111F;
                            forward.Z = forward.Z + 0.11111111F;
                        }
                    }

                }
                // Right and Up are rebuilt from the new Forward and world up, so the model stays
                // upright while it turns.
                world.Forward = forward;
                world.Right = Vector3.Cross(world.Forward, Vector3.Up);
                world.Right = Vector3.Normalize(world.Right);
                world.Up = Vector3.Cross(world.Right, world.Forward);
                world.Up = Vector3.Normalize(world.Up);
            }
            else
            {
                // One walk unit moves 0.0132 along a vertical facing and 0.0118 along a horizontal
                // one; any other angle gives no translation.
                Vector3 despla = Vector3.Zero;
                if (mRotation == 180 || mRotation == 360 || mRotation == 0)
                {
                    despla = world.Forward * 0.0132f;
                }
                else if (mRotation == 90)
                {
                    despla = world.Forward * 0.0118f;
                }
                else if (mRotation == 270)
                {
                    despla = world.Forward * 0.0118f;
                }
                world.Right = Vector3.Cross(world.Forward, Vector3.Up);
                world.Right = Vector3.Normalize(world.Right);
                world.Up = Vector3.Cross(world.Right, world.Forward);
                world.Up = Vector3.Normalize(world.Up);

                world.Translation += despla;
            }
            hStaticVars.avatarRenderer.World = world;
        }

        /// <summary>
        /// Same as the walk translation but applied per 2-unit jump step: 0.0528 for vertical
        /// facings and 0.05 for horizontal ones.
        /// </summary>
        private void UpdateAvatarJump()
        {
            Vector3 despla = Vector3.Zero;
            if (mRotation == 180 || mRotation == 360 || mRotation == 0)
            {
                despla = world.Forward * 0.0528f;
            }
            else if (mRotation == 90)
            {
                despla = world.Forward * 0.05f;
            }
            else if (mRotation == 270)
            {
                despla = world.Forward * 0.05f;
            }
            world.Right = Vector3.Cross(world.Forward, Vector3.Up);
            world.Right = Vector3.Normalize(world.Right);
            world.Up = Vector3.Cross(world.Right, world.Forward);
            world.Up = Vector3.Normalize(world.Up);

            world.Translation += despla;
            hStaticVars.avatarRenderer.World = world;
        }

        /// <summary>
        /// Random.Next's bound is exclusive, so with Idle4 (value 3) as the bound only Idle1 to
        /// Idle3 are chosen; the chosen clip is rewound to its start.
        /// </summary>
        private void PlayRandomIdle()
        {
            currentType = (AnimationType)random.Next((int)AnimationType.Idle4);
            hStaticVars.idleAnimations[(int)currentType].CurrentPosition = TimeSpan.Zero;
        }

        /// <summary>
        /// 0 selects Walk and 1 selects Jump through the +4 offset, and the clip is rewound to its
        /// start; any index outside customAnimations throws.
        /// </summary>
        private void PlayOtherAnimation(int animationIndex)
        {
            if ((animationIndex < 0) || (animationIndex >= hStaticVars.customAnimations.Length))
            {
                throw new ArgumentOutOfRangeException("animationIndex");
            }

            hStaticVars.customAnimations[animationIndex].CurrentPosition = TimeSpan.Zero;
            currentType = (AnimationType)(animationIndex + 4);
        }
    }
}
