/*
 * Draws one player's status bar across the bottom 35 pixels of the screen. It shows lives, kills,
 * upgrade level and elapsed time, each as an icon followed by text, laid out left to right from
 * OffsetX. Update compares the player's counts with the last values seen; when one changes, it
 * starts a 20 frame timer that briefly scales that icon through Punch. LoadContent must run, and
 * Player must be set, before Update or Draw.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using TankWars.Engine;
using TankWars.Objects;

namespace TankWars.Screens
{
    public class PlayerHUD{
        private SpriteBatch spriteBatch;
        private SpriteFont _font;
        private SpriteFont _header;
        private SpriteFont _section;
        private ContentManager content;
        private Game game;

        public Tank Player;
        /// <summary>
        /// Horizontal start of the first icon, which lets two HUDs share the screen side by side.
        /// </summary>
        public float OffsetX;

        private Texture2D bblock;
        private Texture2D icons;

        private TimeSpan elapsedGameTime;

        /// <summary>
        /// Icon scale factors; 1 means natural size, and they leave 1 only while a pulse timer
        /// runs.
        /// </summary>
        private float _scaleLife=1f;
        private float _scaleStar=1f;
        private float _scaleDestroyed=1f;

        private int _lastDestroyedCount=0;
        private int _lastStarCount=0;
        private int _scaleLifeTimer;
        private int _scaleStarTimer;
        private int _scaleDestroyedTimer;
        /// <summary>
        /// Starts at 0, so the first Update for a player with lives pulses the lives icon; kills
        /// and level start at 0 and pulse only when they change.
        /// </summary>
        private int _lastLifeCount;

        public bool DrawBackground;

        /// <summary>
        /// The pulse length, counted in Update calls rather than time.
        /// </summary>
        private int defaultDuration=20;

        // 图标
        private static Rectangle clock = new Rectangle(0,0,32,32);
        private static Rectangle destroyAllSource = new Rectangle(64,0,28,27);
        private static Rectangle health = new Rectangle(32,0,32,28);
        private static Rectangle star = new Rectangle(95,0,29,27);

        //  载入类
        public void LoadContent(Game game,ContentManager content){
            this.content = content;
            this.game=game;
            spriteBatch=new SpriteBatch(game.GraphicsDevice);
            
            _font=content.Load<SpriteFont>(Contents.Fonts.Simple);
            _header=content.Load<SpriteFont>(Contents.Fonts.Header);
            _section=content.Load<SpriteFont>(Contents.Fonts.Section);

            icons=content.Load<Texture2D>(Contents.Textures.icons);
            bblock=content.Load<Texture2D>(Contents.Textures.bblock);

        }
        // 更新
        public void Update(GameTime gt,TimeSpan elapsedGameTime){
            this.elapsedGameTime=elapsedGameTime;

            if (_lastLifeCount!=Player.Lifes){
                _scaleLifeTimer=defaultDuration;
                _lastLifeCount=Player.Lifes;
            }
            if (_lastDestroyedCount!=Player.Kills){
                _scaleDestroyedTimer = defaultDuration;
                _lastDestroyedCount=Player.Kills;
            }
            if (_lastStarCount!=Player.UpgradeLevel){
                _scaleStarTimer=defaultDuration;
                _lastStarCount=Player.UpgradeLevel;
            }

            // hud缩放特效
            _scaleDestroyed=_scaleDestroyedTimer>0 ? (float)Punch(defaultDuration-(_scaleDestroyedTimer--),
                 1,0.2,defaultDuration) : 1f;
            // Each timer counts down once per Update and t = duration - timer runs from 0 to 19:
            // timer 20 gives t 0, so scale 1, and timer 13 gives t 7, so 7/20 = 0.35 and scale 1 +
            // 0.35*0.4 = 1.14.
            _scaleStar=_scaleStarTimer>0 ? (float)Punch(defaultDuration-(_scaleStarTimer--),
                 1,0.2,defaultDuration) : 1f;
            _scaleLife=_scaleLifeTimer>0 ? (float)Punch(defaultDuration-(_scaleLifeTimer--), 
                 1,0.2,defaultDuration) : 1f;


        }

        // 画HUD
        public void Draw(GameTime gt){
            spriteBatch.Begin();

            Rectangle screenBounds=game.GraphicsDevice.Viewport.Bounds;
            // A full-width strip 35 pixels tall at the bottom: on a 480-tall viewport it starts at
            // Y 445.
            Rectangle hudBounds=new Rectangle(0,screenBounds.Height-35, screenBounds.Width,35);

            float left=OffsetX;

            if (DrawBackground)
                spriteBatch.Draw(bblock, hudBounds, Color.White);

            // Each call returns the width it used, and 20 more pixels separate the groups.
            left += DrawTextWithIcon(health, ""+Player.Lifes, left, hudBounds.Height, hudBounds.Y,_scaleLife)+20;
            left += DrawTextWithIcon(destroyAllSource, ""+Player.Kills,   left,hudBounds.Height, hudBounds.Y, _scaleDestroyed)+ 20;         
            // The level is shown one higher, so level 0 appears as 1.
            left += DrawTextWithIcon(star, ""+(Player.UpgradeLevel+1),     left,hudBounds.Height, hudBounds.Y, _scaleStar)    + 20;
            // The literal colons must be escaped in a TimeSpan custom format; hh shows only the
            // hours part, so whole days are not shown.
            left += DrawTextWithIcon(clock,     elapsedGameTime.ToString("hh\\:mm\\:ss"),       left,hudBounds.Height, hudBounds.Y, 1f)    + 20;


            spriteBatch.End();
        }

        // 画图标加字体
        private float DrawTextWithIcon(Rectangle source,string text,float left, float height, float offsetTop,float scale){
            // Centres the scaled icon vertically: a 28 high icon at scale 1.14 is about 31.9 high,
            // so on a 35 high bar it starts about 1.5 pixels below the bar's top.
            float top=offsetTop+(height-source.Height * scale)/2;
            // The origin is the top-left corner, so scaling grows the icon right and down; the top
            // computed above keeps it centred vertically.
            spriteBatch.Draw(icons,new Vector2(left,top),source, Color.White,0f,new Vector2(0,0),scale,SpriteEffects.None,0);

            // Text starts at a fixed offset for every icon, using the health icon's width of 32
            // plus 10.
            left+=health.Width+10;
            Vector2 textSize=_section.MeasureString(text);
            top=offsetTop+(height-_section.LineSpacing)/2;
            spriteBatch.DrawString(_section,text,new Vector2(left,top), Color.White);

            // The width reported back is 10 plus the text width plus this icon's own unscaled
            // width.
            return 10+textSize.X+source.Width;
        }

        // Punch特效 
        private static double Punch(double t,double b,double c,double d){
            // Normalises t to a 0 to 1 fraction of the duration. Up to 4/11 the scale rises with
            // slope 2c; after that it falls linearly with slope c. With b 1 and c 0.2, t 0.3 gives
            // 1.12, t 0.5 about 1.045 and t 0.95 about 0.955.
            t /=d;
            if (t <4/11.0){
                return b + t*(c*2);
            }else {
                return b + 0.363636363636363636363 * (c*2) - t*c;
            }
        }
        
    }
}
