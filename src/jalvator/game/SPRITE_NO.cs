/*
 * Names every sprite texture kind, numbered by the compiler from 0 in declaration order, so ship
 * is 0 and font_d is 34. After the last texture, max takes the next number, which is the count of
 * texture kinds. The capitalised members are aliases that reuse existing values rather than adding
 * textures.
 */
namespace jalvator.game
{
    /// <summary>
    /// スプライトのテクスチャの種類
    /// プロジェクトの<コンテンツ>直下に読みこむテクスチャを入れること
    /// 参照：jalvator.JalvaTorGame.LoadContent()
    /// </summary>
    public enum SPRITE_NO
    {
        /// <summary>プレイヤーの戦闘機</summary>
        ship,
        /// <summary>プレイヤーの戦闘機(Normalショット時のアニメーション用テクスチャ)</summary>
        ship_n,
        /// <summary>プレイヤーの戦闘機(SuperChainショット時のアニメーション用テクスチャ)</summary>
        ship_s,
        /// <summary>プレイヤーの戦闘機のノーマルショット</summary>
        shot,
        /// <summary>プレイヤーの戦闘機と敵が接触した時に出る火花</summary>
        crash,
        /// <summary>敵の戦闘機(第1陣)</summary>
        enemy_1,
        /// <summary>敵の戦闘機(第2陣)</summary>
        enemy_2,
        /// <summary>敵の戦闘機(第3陣)</summary>
        enemy_3,
        /// <summary>敵の戦闘機(第4陣)</summary>
        enemy_4,
        /// <summary>敵の戦闘機(第5陣)</summary>
        enemy_5,
        /// <summary>敵の戦闘機(第6陣)</summary>
        enemy_6,
        /// <summary>敵の戦闘機(第7陣)</summary>
        enemy_7,
        /// <summary>戦闘機が撃破された時のアニメーション</summary>
        explose,
        /// <summary>ボス機(第1陣)</summary>
        boss_1,
        /// <summary>ボス機(第2陣)</summary>
        boss_2,
        /// <summary>ボス機のショットその1</summary>
        boss_p,
        /// <summary>ボス機のショットその2</summary>
        boss_p2,
        /// <summary>マレットのデッドライン</summary>
        deadline,
        /// <summary>背景の星</summary>
        star,
        /// <summary>背景の遠くに見える星(第1陣)</summary>
        planet_1,
        /// <summary>背景の遠くに見える星(第2陣)</summary>
        planet_2,
        /// <summary>背景の遠くに見える星(第3陣)</summary>
        planet_3,
        /// <summary>背景の遠くに見える星(第4陣)</summary>
        planet_4,
        /// <summary>背景の遠くに見える星(第5陣)</summary>
        planet_5,
        /// <summary>背景の遠くに見える星(第6陣)</summary>
        planet_6,
        /// <summary>ゲームオーバー画面</summary>
        gameover,
        /// <summary>クリア画面</summary>
        clear,
        /// <summary>タイトルロゴ画面</summary>
        logo,
        /// <summary>ポーズ中のディスプレイ</summary>
        pause,
        /// <summary>タイトル画面の背景の黄色いマーク</summary>
        spotlight,
        /// <summary>タイトル画面の"PRESS ENTER"のフォント(青)</summary>
        font_b,
        /// <summary>タイトル画面の"PRESS ENTER"のフォント(赤)</summary>
        font_r,
        /// <summary>タイトル画面の"PRESS ENTER"のフォント(緑)</summary>
        font_g,
        /// <summary>タイトル画面の"PRESS ENTER"のフォント(白)</summary>
        font_w,
        /// <summary>タイトル画面の"PRESS ENTER"のフォント(桃)</summary>
        font_d,
        /// <summary>
        /// Being one past font_d (34), max is 35, the number of texture kinds above. Any texture
        /// added must go before this line to keep that count right.
        /// </summary>
        max,

        /// <summary>
        /// MAX equals max (35) and adds no new value.
        /// </summary>
        MAX = max,
        /// <summary>
        /// BG_DEADLBAR shares deadline's value (17). Enum.GetName or ToString on 17 may return
        /// either name.
        /// </summary>
        BG_DEADLBAR = deadline,
        /// <summary>
        /// TEXT_CREDIT shares font_b's value (30). A switch cannot list both names as separate
        /// cases.
        /// </summary>
        TEXT_CREDIT = font_b,
        /// <summary>
        /// Equal to font_g (32).
        /// </summary>
        TEXT_CRE_TITLE = font_g,
        /// <summary>
        /// Equal to font_r (31).
        /// </summary>
        TEXT_CRE_GROUP = font_r,
        /// <summary>
        /// Equal to font_w (33).
        /// </summary>
        TEXT_CRE_NAME = font_w,
    }
}
