/*
 * Shop panel on this object's own Canvas. Awake hides the panel and finds the message text, the
 * Animator and the three stat labels by scene object name. Each fixed step copies telescope, fever
 * and time values from GameManager into those labels. Every buy method checks the coin balance,
 * subtracts the price, raises one GameManager field and reports the result through
 * showCommentMessage.
 */
using UnityEngine;
using UnityEngine.UI;

public class Shop : MonoBehaviour {

    Canvas canvas;
    Text commentText;
    Animator animComment;
    Text telescopeText;
    Text feverText;
    Text timeText;

	private void Awake()
	{
        canvas = GetComponent<Canvas>();
        canvas.enabled = false;
        commentText = GameObject.Find("CommentText").GetComponent<Text>();
        animComment = GameObject.Find("Canvas").GetComponent<Animator>();
        telescopeText = GameObject.Find("shopViewerText").GetComponent<Text>();
        feverText = GameObject.Find("shopFever").GetComponent<Text>();
        timeText = GameObject.Find("shopTimeText").GetComponent<Text>();
	}

    /// <summary>
    /// Runs every physics step whether or not the canvas is shown, so the labels are already
    /// current when the shop opens.
    /// </summary>
    private void FixedUpdate()
    {
        telescopeText.text = GameManager.instance.telescope.ToString();
        // Fever is scaled to a percentage with one decimal, so 0.35 shows as "35.0%".
        feverText.text = (GameManager.instance.fever * 100).ToString("N1") + "%";
        timeText.text = GameManager.instance.hp.ToString("N1");
    }

    public void OpenShop()
    {
        GameManager.instance.isInShop = true;
        canvas.enabled = true;
    }

    public void CloseShop()
    {
        GameManager.instance.isInShop = false;
        canvas.enabled = false;
    }

    public void BuyExtraTime()
    {
        // A balance of exactly 50 is enough, and the price is taken before hp grows by 10.
        if(GameManager.instance.coin >= 50)
        {
            GameManager.instance.coin -= 50;
            GameManager.instance.hp += 10;
            showCommentMessage("BUY EXTRA TIME +10", Color.green);
        } else
        {
            showCommentMessage("NOT ENOUGH COIN", Color.red);
        }
    }

    public void BuyFeverTime()
    {
        // Checked before the coin test, so at fever 1 or above no coins are spent even when the
        // player can afford the purchase.
        if (GameManager.instance.fever >= 1)
        {
            showCommentMessage("FEVER GAGE FULL", Color.red);
            return;
        }

        if (GameManager.instance.coin >= 100)
        {
            GameManager.instance.coin -= 100;
            GameManager.instance.fever += 0.05f;
            showCommentMessage("BUY FEVER +10%", Color.green);
        }
        else
        {
            showCommentMessage("NOT ENOUGH COIN", Color.red);
        }
    }

    public void BuyTelescope()
    {
        if (GameManager.instance.coin >= 70)
        {
            GameManager.instance.coin -= 70;
            GameManager.instance.telescope++;
            showCommentMessage("BUY TELESCOPE +1", Color.green);
        }
        else
        {
            showCommentMessage("NOT ENOUGH COIN", Color.red);
        }
    }

    private void showCommentMessage(string msg, Color color)
    {
        commentText.color = color;
        commentText.text = msg;
        // The message is played by setting the CommentText trigger on the Animator of the object
        // named Canvas.
        animComment.SetTrigger("CommentText");
    }
}
