/*
 * Represents one rune on the puzzle grid. It decides whether the shared character may walk or jump
 * onto it, and when cleared it updates the global rune counters and the current and last rune
 * types kept in hStaticVars. moveTo and jumpTo check reach (outOfBounds) and type (correctType)
 * against that shared state before handing this rune to character.Move. clear and clear2 consume
 * the rune, and a cleared transporter forwards to its partner, which must be set earlier with
 * newTransporter. Update pulses the highlight of a marked rune, and Draw picks the texture and
 * tint from the state and the mark.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using DPSF;
using Helpers;

namespace AvatarQuest
{
    public class cRune : hRender
    {
        public enum EnumRuneState
        {
            STANDBY,
            ACTIVE,
            CLEARED
        };

        private EnumRuneState mState;
        private hStaticVars.EnumRuneType mType;
        /// <summary>
        /// mRune is the texture shown while the rune is available, and mRune2 the one shown once it
        /// is cleared.
        /// </summary>
        private Texture2D mRune;
        private Texture2D mRune2;
        /// <summary>
        /// Grid cell as column and row. Reach tests compare these with the character's cell.
        /// </summary>
        private int mPosX, mPosY;
        /// <summary>
        /// Pixel position, computed in Initialize from the cell.
        /// </summary>
        private int mX, mY;
        /// <summary>
        /// Partner transporter whose transport runs when this TRANSPORTER rune is cleared, so
        /// newTransporter must be called before clear runs on such a rune.
        /// </summary>
        private cRune mRuneTransporter;
        private bool mMarked;
        /// <summary>
        /// Current highlight opacity and its change per update. Update flips the step's sign at 0
        /// and 1.
        /// </summary>
        private float mAlpha,
                                mAlphaStep;


        /// <summary>
        /// Only the cell and type are stored here. Textures and the pixel position are resolved in
        /// Initialize, so the hStaticVars textures and startX/startY must be set before Initialize
        /// runs.
        /// </summary>
        public cRune(Game game, int posX, int posY, hStaticVars.EnumRuneType runeType)
            : base(game)
        {
            mPosX = posX;
            mPosY = posY;
            mType = runeType;
        }

        public override void Initialize()
        {
            // Example: cell (2,3) with SIZE 64, startX 100 and startY 50 gives pixel (228, 242).
            mX = mPosX * hStaticVars.SIZE + hStaticVars.startX;
            mY = mPosY * hStaticVars.SIZE + hStaticVars.startY;
            mState = EnumRuneState.STANDBY;
            // EMPTY has no case, so a rune of that type keeps null textures.
            switch (mType)
            {
                case hStaticVars.EnumRuneType.BLUE:
                    {
                        mRune = hStaticVars.blueRune;
                        mRune2 = hStaticVars.blueRune2;
                    }
                    break;

                case hStaticVars.EnumRuneType.RED:
                    {
                        mRune = hStaticVars.redRune;
                        mRune2 = hStaticVars.redRune2;
                    }
                    break;

                case hStaticVars.EnumRuneType.YELLOW:
                    {
                        mRune = hStaticVars.yellowRune;
                        mRune2 = hStaticVars.yellowRune2;
                    }
                    break;

                case hStaticVars.EnumRuneType.GREEN:
                    {
                        mRune = hStaticVars.greenRune;
                        mRune2 = hStaticVars.greenRune2;
                    }
                    break;

                case hStaticVars.EnumRuneType.RAINBOW:
                    {
                        mRune = hStaticVars.rainbowRune;
                        mRune2 = hStaticVars.rainbowRune2;
                    }
                    break;

                case hStaticVars.EnumRuneType.TRANSPORTER:
                    {
                        mRune = hStaticVars.transporterRune;
                        mRune2 = hStaticVars.transporterRune2;
                    }
                    break;
            }
            // The highlight starts off, and the pulse begins at opacity 0, rising 0.02 per update.
            mMarked = false;
            mAlpha = 0.0F;
            mAlphaStep = 0.02F;
            base.Initialize();
        }

        /// <summary>
        /// Only the state returns to STANDBY. The mark, the counters and the shared types are left
        /// as they are.
        /// </summary>
        public void reset()
        {
            mState = EnumRuneState.STANDBY;
        }

        public hStaticVars.EnumRuneType getType()
        {
            return mType;
        }

        public void newTransporter(cRune runeTransporter)
        {
            mRuneTransporter = runeTransporter;
        }

        public void mark()
        {
            mMarked = true;
        }

        /// <summary>
        /// Requires the character to be in STANDBY and this rune to be in STANDBY, within reach and
        /// of an allowed type. It passes false as Move's last argument, where jumpTo passes true.
        /// </summary>
        public void moveTo()
        {
            if(mState == EnumRuneState.STANDBY && !outOfBounds() &&
                    hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY && correctType())
                    hStaticVars.character.Move( mPosX, mPosY, this,  false);
        }

        /// <summary>
        /// Unlike moveTo, this also accepts a character in PREMOVING. The rune checks are the same,
        /// and it passes true as Move's last argument.
        /// </summary>
        public void jumpTo()
        {
            if (hStaticVars.character.getState() == hStaticVars.EnumKekoState.STANDBY ||
                hStaticVars.character.getState() == hStaticVars.EnumKekoState.PREMOVING)
            if (mState == EnumRuneState.STANDBY && !outOfBounds() && correctType())
                hStaticVars.character.Move(mPosX, mPosY, this,  true);
        }

        /// <summary>
        /// Adds the remaining count of this rune's colour to numRunesLeft, so a new colour series
        /// starts with that colour's full count. Rainbow and transporter runes add nothing.
        /// </summary>
        private void addNumRunes()
        {
            switch (mType)
            {
                case hStaticVars.EnumRuneType.BLUE:
                    {
                        hStaticVars.numRunesLeft += hStaticVars.numBlue;
                    }
                    break;

                case hStaticVars.EnumRuneType.RED:
                    {
                        hStaticVars.numRunesLeft += hStaticVars.numRed;
                    }
                    break;

                case hStaticVars.EnumRuneType.YELLOW:
                    {
                        hStaticVars.numRunesLeft += hStaticVars.numYellow;
                    }
                    break;

                case hStaticVars.EnumRuneType.GREEN:
                    {
                        hStaticVars.numRunesLeft += hStaticVars.numGreen;
                    }
                    break;
            }
        }

        /// <summary>
        /// Runs on the partner of a cleared transporter and acts only if that partner is still
        /// STANDBY. lastType copies currentType only when it is not RAINBOW or TRANSPORTER, which
        /// keeps the colour from before the transporter. currentType then becomes this rune's type
        /// and the character is sent to this cell.
        /// </summary>
        private void transport()
        {
            if (mState == EnumRuneState.STANDBY)
            {
                if (hStaticVars.currentType != hStaticVars.EnumRuneType.RAINBOW &&
                    hStaticVars.currentType != hStaticVars.EnumRuneType.TRANSPORTER)
                    hStaticVars.lastType = hStaticVars.currentType;

                hStaticVars.currentType = mType;

                hStaticVars.character.transport( mPosX, mPosY, this);
            }
        }

        /// <summary>
        /// Takes one off the count for this rune's type. Only colour runes also reduce
        /// numRunesLeft, so rainbow and transporter runes never count toward it.
        /// </summary>
        private void actualiceRunes()
        {
            switch (mType)
            {
                case hStaticVars.EnumRuneType.BLUE:
                    {
                        hStaticVars.numBlue--;
                        hStaticVars.numRunesLeft--;
                    }
                    break;

                case hStaticVars.EnumRuneType.RED:
                    {
                        hStaticVars.numRed--;
                        hStaticVars.numRunesLeft--;
                    }
                    break;

                case hStaticVars.EnumRuneType.YELLOW:
                    {
                        hStaticVars.numYellow--;
                        hStaticVars.numRunesLeft--;
                    }
                    break;

                case hStaticVars.EnumRuneType.GREEN:
                    {
                        hStaticVars.numGreen--;
                        hStaticVars.numRunesLeft--;
                    }
                    break;

                case hStaticVars.EnumRuneType.RAINBOW:
                    {
                         hStaticVars.numRainbow --;
                    }
                    break;

                case hStaticVars.EnumRuneType.TRANSPORTER:
                    {
                        hStaticVars.numTransporter--;
                    }
                    break;
            }
        }

       

        /// <summary>
        /// Returns false (reachable) in three cases. While currentType is EMPTY, any rune within
        /// two rows of the character is reachable whatever its column. Otherwise the rune must
        /// share the character's column within two rows, or its row within two columns. Example:
        /// with the character at (3,4), rune (3,6) is reachable, and rune (4,5) is reachable only
        /// while currentType is EMPTY.
        /// </summary>
        private bool outOfBounds()
        {
            //salto columnas
            if( hStaticVars.currentType == hStaticVars.EnumRuneType.EMPTY )
               if( mPosY + 2  >= hStaticVars.character.getPosY() && mPosY -2 <= hStaticVars.character.getPosY() )
                   return false;

             //mismo columna
               if (mPosX == hStaticVars.character.getPosX())
                   if (mPosY + 2 >= hStaticVars.character.getPosY() && mPosY - 2 <= hStaticVars.character.getPosY())
                       return false;

             //Salto fila
                   if (mPosY == hStaticVars.character.getPosY())
                       if (mPosX + 2 >= hStaticVars.character.getPosX() && mPosX - 2 <= hStaticVars.character.getPosX())
                           return false;

                   return true;
        }

        /// <summary>
        /// Any rune is allowed after a rainbow or before the first clear (EMPTY). Rainbow and
        /// transporter runes are always allowed, as is the current colour. After a transporter, the
        /// colour saved in lastType is required, or any colour if lastType is EMPTY. Example: after
        /// BLUE then TRANSPORTER, lastType is BLUE, so a blue rune passes and a red one fails.
        /// </summary>
        private bool correctType()
        {
            if (hStaticVars.currentType == hStaticVars.EnumRuneType.RAINBOW ||
              hStaticVars.currentType == hStaticVars.EnumRuneType.EMPTY)
                return true;

            if (mType == hStaticVars.EnumRuneType.RAINBOW || mType == hStaticVars.EnumRuneType.TRANSPORTER ||
                mType == hStaticVars.currentType)
                return true;

            if (hStaticVars.currentType == hStaticVars.EnumRuneType.TRANSPORTER)
            {
                if (hStaticVars.lastType == mType || hStaticVars.lastType == hStaticVars.EnumRuneType.EMPTY)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Order matters: lastType is saved from the old currentType before currentType is
        /// overwritten. Example: with numRunesLeft 0 and numBlue 5, the first clear of a blue rune
        /// sees currentType EMPTY and calls addNumRunes, giving 5. actualiceRunes then leaves
        /// numBlue 4 and numRunesLeft 4. A second blue clear has lastType equal to BLUE, skips the
        /// add and leaves 3 and 3.
        /// </summary>
        public void clear()
        {
            hSound.Play(hSound.Sounds.Clear);

            if (hStaticVars.currentType != hStaticVars.EnumRuneType.RAINBOW &&
            hStaticVars.currentType != hStaticVars.EnumRuneType.TRANSPORTER)
                hStaticVars.lastType = hStaticVars.currentType;

            if (hStaticVars.currentType == hStaticVars.EnumRuneType.EMPTY || hStaticVars.lastType != mType)
                addNumRunes();

            hStaticVars.currentType = mType;
            actualiceRunes();

            mState = cRune.EnumRuneState.CLEARED;

            // A transporter hands off to its partner, a colour rune records its texture in
            // runeLeft, and a rainbow rune does neither.
            if (mType == hStaticVars.EnumRuneType.TRANSPORTER)
                mRuneTransporter.transport();
            else
                if (mType != hStaticVars.EnumRuneType.RAINBOW)
                    hStaticVars.runeLeft = mRune;

            hVibration.setVibration(hStaticVars.playerIndex, 0.15f, 0.20f, 200);
           
        }

        /// <summary>
        /// Same bookkeeping as clear, but without the transporter hand-off or runeLeft, and with a
        /// longer vibration. Its series check compares lastType with the old currentType rather
        /// than with this rune's type. Because lastType only ever receives a colour or EMPTY, the
        /// add happens exactly when the old currentType was EMPTY, RAINBOW or TRANSPORTER.
        /// </summary>
        public void clear2()
        {
            hSound.Play(hSound.Sounds.Clear);

            if (hStaticVars.currentType != hStaticVars.EnumRuneType.RAINBOW &&
            hStaticVars.currentType != hStaticVars.EnumRuneType.TRANSPORTER)
                hStaticVars.lastType = hStaticVars.currentType;

            if (hStaticVars.currentType == hStaticVars.EnumRuneType.EMPTY || hStaticVars.lastType != hStaticVars.currentType)
                addNumRunes();

            hStaticVars.currentType = mType;
            actualiceRunes();

            mState = cRune.EnumRuneState.CLEARED;

            hVibration.setVibration(hStaticVars.playerIndex, 0.15f, 0.20f, 300);
        }

        /// <summary>
        /// Pulses only while the rune is marked and STANDBY. Opacity climbs 0.02 per update, and
        /// when it passes 1 or drops below 0 it is clamped and the step reverses, so one
        /// up-and-down cycle takes about 100 updates.
        /// </summary>
        public override void Update(GameTime gameTime)
        {
            if (mMarked && mState == cRune.EnumRuneState.STANDBY)
            {
                if (mAlpha > 1.0F)
                {
                    mAlpha = 1.0F;
                    mAlphaStep = -mAlphaStep;
                }
                else if (mAlpha < 0.0F)
                {
                    mAlpha = 0.0F;
                    mAlphaStep = -mAlphaStep;
                }
                mAlpha += mAlphaStep;
            }
          
            base.Update(gameTime);
        }

        public override void Draw(GameTime gameTime)
        {
            mSpriteBatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Deferred, SaveStateMode.SaveState);
            // A cleared rune draws mRune2 tinted gray. A marked available rune draws a
            // half-opacity base plus an overlay at the pulsing opacity. Otherwise mRune is drawn
            // without the SIZE arguments.
            if (mState == EnumRuneState.CLEARED)
                DrawTexture(mRune2, hStaticVars.startX + mPosX * hStaticVars.SIZE, hStaticVars.startY +  mPosY * hStaticVars.SIZE, hStaticVars.SIZE, hStaticVars.SIZE, Color.Gray);
            else if (mState == EnumRuneState.STANDBY && mMarked)
            {
                DrawTexture(mRune, hStaticVars.startX + mPosX * hStaticVars.SIZE, hStaticVars.startY + mPosY * hStaticVars.SIZE, hStaticVars.SIZE, hStaticVars.SIZE, new Color(255.0F,255.0F,255.0F, 0.5F));
                DrawTexture(mRune, hStaticVars.startX + mPosX * hStaticVars.SIZE, hStaticVars.startY + mPosY * hStaticVars.SIZE, hStaticVars.SIZE, hStaticVars.SIZE, new Color(255.0F, 255.0F, 255.0F, mAlpha));
            }
            else 
            DrawTexture(mRune, hStaticVars.startX + mPosX * hStaticVars.SIZE, hStaticVars.startY + mPosY * hStaticVars.SIZE);
            mSpriteBatch.End();

            base.Draw(gameTime);
        }

    }
}
