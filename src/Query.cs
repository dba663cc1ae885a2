/*
 * Runs a yes/no prompt. RunQuery stores the query kind, the caller and the callback names with
 * their values, and picks sprite names suffixed with Data.prefix. OnClickYes or OnClickNo then
 * plays a click sound through the book's manager, or through the ending's if no book is set. It
 * then sends the stored method name with its value to the caller. RunQuery must run before either
 * click handler, since they read the state it stores.
 */
using UnityEngine;

[System.Serializable]
public class Query : MonoBehaviour
{
    [System.NonSerialized]
    public static int NONE = 0;
    int _query;
    UISprite _comment;
    GameObject _caller;
    string _yesCallbackMethod;
    int _yesValue;
    string _noCallbackMethod;
    int _noValue;
    public UISprite sprite;
    public Book book;
    public Ending ending;
    public UISprite b_yes;
    public UISprite b_no;

    public Query()
    {
        _query = NONE;
    }
    /// <summary>
    /// These are query kind codes for RunQuery, and only REVIEW and RESET change the main sprite;
    /// other codes leave it as it was.
    /// </summary>
    [System.NonSerialized]
    public static int CREATE = 1;
    [System.NonSerialized]
    public static int SEPARATE = 2;
    [System.NonSerialized]
    public static int TRASH = 3;
    [System.NonSerialized]
    public static int REVIEW = 4;
    [System.NonSerialized]
    public static int RESET = 5;

    public virtual void RunQuery(int query, GameObject caller, string yesCbm, int yesVal, string noCbm, int noVal)
    {
        _query = query;
        _caller = caller;
        _yesCallbackMethod = yesCbm;
        _noCallbackMethod = noCbm;
        _yesValue = yesVal;
        _noValue = noVal;

        if (query == REVIEW)
        {
            sprite.spriteName = "info_review_str" + Data.prefix;
        }
        else if (query == RESET)
        {
            sprite.spriteName = "info_retry_str" + Data.prefix;
        }
        b_yes.spriteName = "b_yes" + Data.prefix;
        b_no.spriteName = "b_no" + Data.prefix;
    }

    public virtual void OnClickYes()
    {
        if (book != null)
        {
            book.manager.PlayClickSE();
        }
        else
        {
            if (ending != null)
            {
                ending.m.PlayClickSE();
            }
        }
        // When a name is set, _caller must be non-null, as RunQuery sets it.
        if (_yesCallbackMethod != null)
        {
            _caller.SendMessage(_yesCallbackMethod, _yesValue);
        }
    }

    public virtual void OnClickNo()
    {
        if (book != null)
        {
            book.manager.PlayClickSE();
        }
        else
        {
            if (ending != null)
            {
                ending.m.PlayClickSE();
            }
        }
        if (_noCallbackMethod != null)
        {
            _caller.SendMessage(_noCallbackMethod, _noValue);
        }
    }
}
