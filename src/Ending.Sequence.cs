/*
 * Runs the game's ending as one coroutine and then handles the ending screen's buttons.
 * StartEnding either plays the full scripted sequence or, when Data.ending is already LAST, jumps
 * straight to the final pose. The full sequence alternates a black text panel with giraffe
 * animation steps and pulls each line from GetEndingText in order. Both paths end by showing the
 * retry, giraffe and tweet icons and setting touch, which every click handler checks first. Retry
 * opens a Query whose callbacks either restore the normal game and call m.FinishEnding, or just
 * give input back. The music fade coroutines all drive the component's AudioSource.
 */
using UnityEngine;
using System;
using System.Collections;

public partial class Ending : MonoBehaviour
{
    /*********************
     * Ending
     *********************/
    public virtual IEnumerator StartEnding(Manager manager)
    {
        // m must be set before anything else, since the click handlers and ResetCallback reach the
        // game only through it.
        m = manager;
        // Without this rewind a second run would continue from where the first stopped, and the
        // long path's 21 reads would index past the end of the array.
        _text_pos = 0;

        // 各パネルを非表示に初期化
        black_panel.SetActiveRecursively(false);
        last_panel.SetActiveRecursively(false);
        icon_retry.SetActiveRecursively(false);
        icon_giraffe.SetActiveRecursively(false);
        icon_tweet.SetActiveRecursively(false);
        update_info.SetActiveRecursively(false);
        // Clearing the clip means nothing from a previous run plays until PlayEndingBGM assigns a
        // new one.
        audio.clip = null;
        
        // 周回が最後の場合はすぐに終了の処理へ
        if(Data.ending != Data.ENDING.LAST){
            // ゲームをストップ
            m.game_main.touch = false;
            // PHASE_1 is saved before the first wait, so it is recorded even if the scripted
            // scenes never finish.
            Data.SaveEndingState((int)Data.ENDING.PHASE_1);
            // 数秒待つ
            yield return new WaitForSeconds(3);
            // 背景を徐々に暗くする
            float c = 1;
            // Ten steps of 0.1 s lower the ambient light from 1 to about 0.1. Because c is applied
            // before it is decreased, the last value set is 0.1, not 0.
            for(int i=0;i<10;i++){
                RenderSettings.ambientLight = new Color(c, c, c, 1);
                c -= 0.1f;
                yield return new WaitForSeconds(0.1f);
            }
            // BGMを終了させる
            m.game_main.StartCoroutine_Auto(m.game_main.StopBGM());
            // 数秒待つ
            yield return new WaitForSeconds(4);
            
            // 一旦ライトを明るくする
            RenderSettings.ambientLight = new Color(1, 1, 1, 1);
            
            /*************************
             * 「きりんくん」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            // This is the first read of the long path, index 0, and each later call reads the next
            // entry. The calls must therefore stay in the order of _ending_desc and
            // _ending_desc_en, and adding or removing one shifts every later line.
            ending_text.text = GetEndingText();    // 「きりんくん」
            yield return new WaitForSeconds(3);

            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            yield return new WaitForSeconds(3);

            // 動物を非表示にする
            m.game_main.gm.AllGiraffeControl(false);
            
            /*************************
             * 「え？」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            ending_text.text = GetEndingText();    // 「え？」
            yield return new WaitForSeconds(3);

            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            // The step passed to giraffe.Ending goes 1, 2, 2, 2, 3, 3, 3 across the scenes, and
            // each call plays while the black panel is hidden.
            m.game_main.gm.giraffe.Ending(1);
            yield return new WaitForSeconds(10);

            /*************************
             * 「やあ」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            ending_text.text = GetEndingText();    // 「やあ」
            yield return new WaitForSeconds(3);

            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            m.game_main.gm.giraffe.Ending(2);
            yield return new WaitForSeconds(4);

            /*************************
             * 「始まりと終わり」 「変化するときが来たよ」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            ending_text.text = GetEndingText();    // 「始まりと終わり」
            yield return new WaitForSeconds(3);
            // ホワイトアウトする
            ending_text.text = string.Empty;
            // Clearing the text between two lines on the same black panel leaves a one-second
            // blank before the next read.
            yield return new WaitForSeconds(1);
            ending_text.text = GetEndingText();    // 「変化するときが来たよ」
            yield return new WaitForSeconds(4);

            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            m.game_main.gm.giraffe.Ending(2);
            yield return new WaitForSeconds(3);

            /*************************
             * 「変化？」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            ending_text.text = GetEndingText();    // 「変化？」
            yield return new WaitForSeconds(4);

            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            m.game_main.gm.giraffe.Ending(2);
            yield return new WaitForSeconds(5);

            /*************************
             * 「卵おっきくなったでしょ？」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            ending_text.text = GetEndingText();    // 「卵おっきくなったでしょ？」
            yield return new WaitForSeconds(4);

            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            m.game_main.gm.giraffe.Ending(3);
            yield return new WaitForSeconds(5);

            /*************************
             * 「僕らの世界は意識の集合体」〜「世界の誕生をイメージすると〜」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            // 「僕らの世界は意識の集合体」
            ending_text.text = GetEndingText();
            yield return new WaitForSeconds(2);
            // ホワイトアウトする
            ending_text.text = string.Empty;
            yield return new WaitForSeconds(1);
            // 喋る「抽象化された概念だからね」
            ending_text.text = GetEndingText();  
            yield return new WaitForSeconds(2);
            // ホワイトアウトする
            ending_text.text = string.Empty;
            yield return new WaitForSeconds(1);
            // 喋る「世界の誕生をイメージすると〜」
            ending_text.text = GetEndingText();
            yield return new WaitForSeconds(4);

            /*************************
             * 「う、うん．．．」
             *************************/
            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            m.game_main.gm.giraffe.Ending(3);
            yield return new WaitForSeconds(2);
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            // 「う、うん．．．」
            ending_text.text = GetEndingText();  
            yield return new WaitForSeconds(3);

            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            m.game_main.gm.giraffe.Ending(3);
            yield return new WaitForSeconds(3);
            
            /*************************
             * 「じゃあ、」〜「うん」
             *************************/
            // 黒パネルを表示する
            black_panel.SetActiveRecursively(true);
            // 「じゃあ、」
            ending_text.text = GetEndingText();  
            yield return new WaitForSeconds(3);
            // ホワイトアウトする
            ending_text.text = string.Empty;
            yield return new WaitForSeconds(3);
            // 喋る「そろそろ行こうか」
            ending_text.text = GetEndingText();  
            yield return new WaitForSeconds(3);
            // ホワイトアウトする
            ending_text.text = string.Empty;
            yield return new WaitForSeconds(3);
            // 喋る「 ．．．」
            ending_text.text = GetEndingText();  
            yield return new WaitForSeconds(3);
            // ホワイトアウトする
            ending_text.text = string.Empty;
            yield return new WaitForSeconds(3);
            // 喋る「うん」
            ending_text.text = GetEndingText();  
            yield return new WaitForSeconds(3);
            // ホワイトアウトする
            ending_text.text = string.Empty;
            yield return new WaitForSeconds(3);

            // BGM開始
            StartCoroutine_Auto(PlayEndingBGM(clip_ending_1));
            // 立ち絵を表示する
            last_panel.SetActiveRecursively(true);
            // Both text meshes are cleared before the final scene appears, so no earlier line
            // lingers; from here on, lines go to ending_2_text.
            ending_text.text = string.Empty;
            ending_2_text.text = string.Empty;
            // 数秒待つ
            yield return new WaitForSeconds(4);
            // スプライト開始
            sprite.Play();
            // 黒パネルを非表示する
            black_panel.SetActiveRecursively(false);
            
            /*************************
             * 「ねぇ」 「これから何か悪いことが起きるの？」
             *************************/
            // 画像再生開始
            if(Data.game_turn % 2 == 0){
                // EndingLastAnimation runs alongside the dialogue and is not awaited. Its three
                // animation changes land 10, 25 and 45 seconds after this call, while the lines
                // below keep their own timing.
                StartCoroutine_Auto(EndingLastAnimation("A"));
                // Even turns take variant A and set LEVEL_NORMAL_MAX, and odd turns take B with
                // one level higher. For example, turn 4 gives A and turn 5 gives B.
                Data.SetLevel(Data.LEVEL_NORMAL_MAX);
            }else{
                StartCoroutine_Auto(EndingLastAnimation("B"));
                Data.SetLevel(Data.LEVEL_NORMAL_MAX + 1);
            }
            yield return new WaitForSeconds(5);
            // セリフ「ねぇ」
            ending_2_text.text = GetEndingText();  
            yield return new WaitForSeconds(5);
            // ホワイトアウトする
            ending_2_text.text = string.Empty;
            yield return new WaitForSeconds(3);
            // セリフ「これから何か悪いことが起きるの」
            ending_2_text.text = GetEndingText();
            yield return new WaitForSeconds(5);
            // ホワイトアウトする
            ending_2_text.text = string.Empty;
            yield return new WaitForSeconds(3);

            /*************************
             * 「何も」
             *************************/
            // セリフ「何も」
            ending_2_text.text = GetEndingText();  
            yield return new WaitForSeconds(5);
            // ホワイトアウトする
            ending_2_text.text = string.Empty;
            yield return new WaitForSeconds(3);
            // セリフ「ただ時代が違う方向に進むだけ」
            ending_2_text.text = GetEndingText();
            yield return new WaitForSeconds(5);
            // ホワイトアウトする
            ending_2_text.text = string.Empty;
            yield return new WaitForSeconds(3);
            // セリフ「変化する対象が大きいと少なから〜」
            ending_2_text.text = GetEndingText();
            yield return new WaitForSeconds(6);
            // ホワイトアウトする
            ending_2_text.text = string.Empty;
            yield return new WaitForSeconds(3);

            // Together with the previous wait, this leaves eight seconds of blank text before the
            // common final steps.
            yield return new WaitForSeconds(5);
        }else{ // ending == ENDING.LASTの場合は最後の形のみを表示する
            // ギラゲン達を引っ込める
            m.game_main.PauseBGM();
            m.game_main.gm.AllGiraffeControl(false);
            // 立ち絵を表示する
            if(Data.game_turn % 2 == 0){
                // The same parity rule as the long path applies, but the third-phase animation is
                // loaded directly, which is where EndingLastAnimation finishes. No level is set on
                // this path.
                sprite.Animation = (SsAnimation)Resources.Load("sspj/Export/assets/ending_A_3_run_ssa");
            }else{
                sprite.Animation = (SsAnimation)Resources.Load("sspj/Export/assets/ending_B_3_run_ssa");
            }
            sprite.Play();
            // BGM開始
            StartCoroutine_Auto(PlayEndingBGM(clip_ending_1));
            // 画面内に立ち絵とテキストを表示
            last_panel.SetActiveRecursively(true);
            ending_text.text = string.Empty;
            ending_2_text.text = string.Empty;
            // The dialogue is skipped, so only the credits line is left to read.
            _text_pos = _ending_desc.Length - 1;
        }
        // テキストの色を設定
        float c2 = 0;
        // The loop has no yield, so all ten assignments happen in one frame. The colour left on
        // the material is the last one, alpha about 0.9, because c2 reaches 1 only after the final
        // assignment.
        for(int i=0;i<10;i++){
            ending_2_text.renderer.material.color = new Color(1, 1, 1, c2);
            c2 += 0.1f;
        }

        Debug.Log("ENDING LAST");
        // Once LAST is saved, a later call that finds Data.ending equal to LAST takes the short
        // branch.
        Data.SaveEndingState((int)Data.ENDING.LAST); // 3を保存
        // いじってよし！
        touch = true;
        // 各アイコン最終的なものを出す
        icon_retry.SetActiveRecursively(true);
        icon_giraffe.SetActiveRecursively(true);
        icon_tweet.SetActiveRecursively(true);
        UISprite img;
        // The icon artwork is picked by appending Data.prefix, the same value GetEndingText uses
        // to choose the dialogue language.
        img = (UISprite)icon_giraffe.transform.FindChild("Background").GetComponent(typeof(UISprite));
        img.spriteName = "icon_giraffe" + Data.prefix;
        img = (UISprite)icon_tweet.transform.FindChild("Background").GetComponent(typeof(UISprite));
        img.spriteName = "icon_tweet" + Data.prefix;
        update_info.SetActiveRecursively(true);
        SsSprite update_sprite;
        // update_info needs a child named update_info_run_ssa that carries an SsSprite. Its
        // animation path is also suffixed with Data.prefix.
        update_sprite = (SsSprite)update_info.transform.FindChild("update_info_run_ssa").GetComponent(typeof(SsSprite));
        update_sprite.Animation = (SsAnimation)Resources.Load("sspj/Export/assets/update_info_2_run" + Data.prefix + "_ssa");
        // Re-enables game input, which the long path turned off at its start.
        m.game_main.touch = true;
        
        // 数秒経過
        yield return new WaitForSeconds(30);
        // 一旦やめる
        StartCoroutine_Auto(StopEndingBGM());
        // StopEndingBGM is started but not awaited. This four-second wait gives its fade, ten
        // steps of 0.2 s or about two seconds, time to finish before the second clip starts.
        yield return new WaitForSeconds(4);
        // bgm_2 becomes true only after the first track has faded, just before clip_ending_2
        // starts.
        bgm_2 = true;

        // BGM開始
        StartCoroutine_Auto(PlayEndingBGM(clip_ending_2));
        
        // Reads entry 21, the credits line, on both paths.
        ending_2_text.text = GetEndingText();
    }

    /*********************
     * Animation
     *********************/
    public virtual IEnumerator EndingLastAnimation(string type)
    {
        // Each phase builds its resource path from type, and here it is called only with "A" or
        // "B" to match the exported ending_A and ending_B assets.
        yield return new WaitForSeconds(10);
        sprite.Animation = (SsAnimation)Resources.Load("sspj/Export/assets/ending_" + type + "_1_run_ssa");
        sprite.Play();
        yield return new WaitForSeconds(15);
        sprite.Animation = (SsAnimation)Resources.Load("sspj/Export/assets/ending_" + type + "_2_run_ssa");
        sprite.Play();
        yield return new WaitForSeconds(20);
        sprite.Animation = (SsAnimation)Resources.Load("sspj/Export/assets/ending_" + type + "_3_run_ssa");
        sprite.Play();
        // This final wait changes nothing on screen and only delays the end of the coroutine.
        yield return new WaitForSeconds(30);
    }

    public virtual IEnumerator PlayEndingBGM(AudioClip clip)
    {
        // When volume is off, nothing plays and the clip is not assigned, so audio.clip stays null
        // from StartEnding.
        if(Data.volume_off == Data.NO){
            audio.clip = clip;
            audio.volume = 0;
            audio.Play();
            // Volume rises by 0.1 every 0.2 s, so a full fade-in takes about ten steps, roughly
            // two seconds.
            while (audio.volume < 1.0f) {
                yield return new WaitForSeconds(0.2f);
                audio.volume += 0.1f;
            }
        }
    }

    public virtual IEnumerator StopEndingBGM()
    {
        if(Data.volume_off == Data.NO){
            // The loop runs until the volume reaches zero, and then the source is paused rather
            // than stopped.
            while (audio.volume != 0) {
                yield return new WaitForSeconds(0.2f);
                audio.volume -= 0.1f;
            }
            audio.Pause();
        }
    }

    public virtual void PauseEndingBGM()
    {
        // This pauses regardless of volume_off, unlike the other music methods.
        audio.Pause();
    }
    public virtual void ReplayEndingBGM()
    {
        if(Data.volume_off == Data.NO){
            // Playback resumes at full volume at once, with no fade.
            audio.volume = 1;
            audio.Play();
        }
    }
    
    public virtual void OnClickGiraffe() {
        // touch stays false until Manager.BackToMain closes the album.
        if(touch){
            m.OnClickGiraffe();
            touch = false;
        }
    }
    public virtual void OnClickTweet() {
        // Unlike the giraffe and retry handlers, this leaves touch true, so tweeting can be
        // repeated.
        if(touch){
            m.OnClickTweet();
        }
    }
    public virtual void OnClickRetry() {
        if(touch){
            // Input is blocked before the query opens. It comes back through ResetCallback or
            // NoCallBack, both of which destroy the query.
            touch = false;
            m.PlayClickSE();
            LoadQuery();
            // The callbacks are passed by name as strings together with this.gameObject, so
            // renaming ResetCallback or NoCallBack means changing these literals too.
            _query.RunQuery(Query.RESET, this.gameObject, "ResetCallback", 0, "NoCallBack", 0);
        }
    }
    public virtual void OnClickAlpaca() {
        Debug.Log("ALPACA");
        if(touch){
            // touch stays false while the InfoView is open and is restored in BackFromInfo.
            touch = false;
            UnityEngine.Object o = Resources.Load("prefab/InfoView" );
            GameObject g = (GameObject)Instantiate( o );
            info = (InfoView)g.GetComponent( typeof( InfoView ) );
            info.ending = this;
        }
    }
    public virtual void BackFromInfo()
    {
        // Expects info to have been set by OnClickAlpaca.
        Destroy(info.gameObject);
        touch = true;
    }

    /*********************
     * Query
     *********************/
    public virtual void ResetCallback(int ignore)
    {
        // The query is removed first, and DestroyQuery also sets touch back to true.
        DestroyQuery();
        
        // 動物が再表示
        m.game_main.gm.AllGiraffeControl(true); 
        // 通常餌が残っていたときのためにフードの再表示
        m.game_main.gm.FoodGiraffeEnable(true);
        // カメラの画角を初期値に戻す
        Camera.mainCamera.fieldOfView = 35;
        
        // 0に戻す
        Data.GameRetry();
        // Stop is called before Run, after Data.GameRetry has reset the game data.
        m.game_main.gm.giraffe.Stop();
        m.game_main.gm.giraffe.Run();
        
        // ゲージを0にする
        int percent = Data.exp * (m.game_main.exp_gauge.max / Data.LEVEL_EXP[0]);
        m.game_main.exp_gauge.SetGauge(percent, false, true);
        m.game_main.exp_gauge.SetExpText(Data.exp, Data.LEVEL_EXP[0]);

        // The saved state is set to NONE before m.FinishEnding, so it no longer reads LAST when
        // control goes back to the game.
        Data.SaveEndingState((int)Data.ENDING.NONE);
        m.FinishEnding();
    }
    
    public virtual void NoCallBack(int ignore)
    {
        DestroyQuery();
        
        // Setting touch here also covers a call made when _query is already null, since
        // DestroyQuery only restores input when it destroys something.
        touch = true;
    }
    public virtual void LoadQuery()
    {
        // Input is blocked while the query prefab is on screen.
        touch = false;
        UnityEngine.Object o = Resources.Load("prefab/Query");
        GameObject g = (GameObject)Instantiate(o);
        _query = (Query)g.GetComponent(typeof(Query));
        // The query is given this component as its ending.
        _query.ending = this;
    }
    public virtual void DestroyQuery()
    {
        // The null check lets DestroyQuery run twice without effect, because only the first call
        // destroys the object and restores input.
        if(_query != null){
            Destroy(_query.gameObject);
            _query = null;
            touch = true;
        }
    }
    
    /*****************
     * Ending Logic
     * **************/
    public virtual string GetEndingText(){
        string now;
        // An empty prefix selects Japanese. An index past the last entry throws, so the number of
        // calls in one ending must not exceed the array length.
        if(Data.prefix == string.Empty){
            // Both arrays share one position, so a language change between calls switches the text
            // without losing the place.
            now = _ending_desc[_text_pos];
        }else{
            now = _ending_desc_en[_text_pos];
        }
        // The position advances after the read, so the first call after a rewind returns entry 0.
        _text_pos += 1;
        return now;
    }

}
