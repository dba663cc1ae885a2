/*
 * Holds the Ending component's scene references, audio clips, input and query state, and the two
 * dialogue tables that StartEnding reads through GetEndingText.
 */
using UnityEngine;
using System;

[Serializable]
public partial class Ending : MonoBehaviour
{
    public Manager m;
    public GameObject black_panel;
    public GameObject last_panel;
    public TextMesh ending_text;
    public TextMesh ending_2_text;
    public GameObject bg;
    public SsSprite sprite;
    public AudioClip clip_ending_1 = null;
    public AudioClip clip_ending_2 = null;
    public GameObject icon_retry = null;
    public GameObject icon_giraffe = null;
    public GameObject icon_tweet = null;
    public GameObject update_info;
    /// <summary>
    /// Non-null only while a retry query is open: LoadQuery sets it and DestroyQuery clears it.
    /// </summary>
    public Query _query = null;
    /// <summary>
    /// Checked by all four click handlers, and false until StartEnding reaches its common final
    /// steps.
    /// </summary>
    public bool touch = false;
    public InfoView info = null;
    /// <summary>
    /// Becomes true once the first ending track has faded out and the second is about to start.
    /// </summary>
    public bool bgm_2 = false;
    /// <summary>
    /// Static, so the read position in the dialogue arrays is shared by every Ending instance;
    /// StartEnding rewinds it, and each GetEndingText call advances it by one.
    /// </summary>
    [NonSerialized]
    public static int _text_pos = 0;
    /// <summary>
    /// The long ending path reads these twenty dialogue lines in order, followed by the credits
    /// line that both paths show last. The array must keep the same length and order as
    /// _ending_desc_en, because one index serves both.
    /// </summary>
    public string[] _ending_desc = {
		"「きりんくん」", // 01
        "「え？」", // 02
        "「やあ」", // 03
        "「始まりと終わり」", // 04
        "「変化するときが来たよ」", // 05
        "「変化？」", // 06
        "「卵おっきくなったでしょ？」", // 07
        "「僕らの世界は意識の集合体」", // 08
        "「抽象化された概念だからね」", // 09
        "「世界の誕生をイメージすると\nどうしても卵が相応しくなっちゃうんだ」", // 10
        "「う、うん．．．」", // 11
        "「じゃあ、」", // 12
        "「そろそろ行こうか」", // 13
        "「 ．．．」", // 14
        "「うん」", // 15
        "「ねぇ」", // 16
        "「これから何か悪いことが起きるの？」", // 17
        "「何も」", // 18
        "「ただ時代が違う方向に進むだけ」", // 19
        "「変化する対象が大きいと\n少なからず悪く感じるものだよ」", // 20
        "Sound:「H/MIX GALLERY」「魔王魂」\n Produced by MIVERA", // 21
		};

    /// <summary>
    /// The English counterpart is read with the same _text_pos. The short path sets that index from
    /// _ending_desc's length, so the two arrays must be the same size.
    /// </summary>
    public string [] _ending_desc_en ={
        "\"Giraffe.\"", // 01
        "\"Huh?\"", // 02
        "\"Yo.\"", // 03
        "\"Beginnings and endings…\"", // 04
        "\"It's time to change.\"", // 05
        "\"Change?\"", // 06
        "\"The egg's bigger now, right?\"", // 07
        "\"Our world is an aggregate consciousness…\"", // 08
        "\"An abstract concept, you know?\"", // 09
        "\"When it comes to a symbol \n for the birth of the world, \n egg just seems to fit.\"", // 10
        "\"S-Sure…\"", // 11
        "\"Okay then…\"", // 12
        "\"Should we get going?\"", // 13
        "\"...\"", // 14
        "\"Okay.\"", // 15
        "\"Hey…\"", // 16
        "\"Is something bad gonna happen?\"", // 17
        "\"Nah.\"", // 18
        "\"The times are just headed \n in a new direction.\"", // 19
        "\"But it's not surprising \n that you'd experience a big \nchange as something bad.\"", // 20
        "Sound:[H/MIX GALLERY]\"[Maoudamashii]\n Produced by MIVERA", // 21
    };
}
