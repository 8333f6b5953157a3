using Common;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Two-sided dialogue popup that types the lines of a numbered story conversation, with
/// even-indexed lines going to the upper box and odd-indexed lines to the lower box. isTyping lets
/// the Continue button finish the current line at once, and isStop lets Skip or disabling the popup
/// abort the whole conversation.
/// </summary>
public class UIHopThoai : PopupBasic
{
    [SerializeField] Button btnSkip;
    [SerializeField] Button btnTiepTuc;
    [SerializeField] UINoiDungHoiThoai noiDungTren;
    [SerializeField] UINoiDungHoiThoai noiDungDuoi;
    [SerializeField] UIAvatarPlayer UIAvatarPlayerTren;
    [SerializeField] UIAvatarPlayer UIAvatarPlayerDuoi;
    [SerializeField] UIAvatarEnemy UIAvatarEnemyDuoi;
    bool isTyping = false;
    bool isStop = false;

    protected override void Start()
    {
        base.Start();
        btnSkip.onClick.AddListener(Skip);
        btnTiepTuc.onClick.AddListener(OnTiepTuc);
    }

    void OnEnable()
    {
        isStop = false;
        noiDungTren.SetNoiDung(string.Empty);
        noiDungDuoi.SetNoiDung(string.Empty);
    }

    public async UniTask StartHoiThoai(int soHoiThoai)
    {
        await UniTask.Delay(200);
        string[][] hoiThoai = CotTruyen.Map.HoiThoai_CotTruyens[soHoiThoai];
        for (int i = 0; i < hoiThoai.Length; i++)
        {
            string[] content = hoiThoai[i];
            string text = content[1];
            if (i % 2 == 0)
            {
                await TextTyping(text, noiDungTren);
            }
            else
            {
                await TextTyping(text, noiDungDuoi);
            }

        }
    }

    /// <summary>
    /// Adds one character every 50 ms. When isStop is set it returns, leaving the text part-typed.
    /// When isTyping has been cleared, it writes the full line and returns so the next line starts.
    /// </summary>
    async UniTask TextTyping(string text, UINoiDungHoiThoai txtContent)
    {
        isTyping = true;
        txtContent.SetNoiDung(string.Empty);

        for (int i = 0; i < text.Length; i++)
        {
            if (isStop)
            {
                return;
            }

            if (!isTyping)
            {
                txtContent.SetNoiDung(text);
                return;
            }
            // Each character is appended to the text the box currently shows, so the box must not
            // be written elsewhere while a line is typing.
            txtContent.SetNoiDung(txtContent.GetNoiDung() + text[i].ToString());
            await UniTask.Delay(50);
        }
    }

    void OnHoiThoaiKetThuc()
    {
    }

    /// <summary>
    /// Setting isStop makes StartHoiThoai's current TextTyping return; the lines after it still
    /// loop through, but each returns on its first character check.
    /// </summary>
    public void Skip()
    {
        isStop = true;
        isTyping = false;
        Close();
    }

    void OnTiepTuc()
    {
        isTyping = false;
    }

    /// <summary>
    /// Disabling stops typing the same way Skip does, so a conversation never keeps writing into a
    /// hidden popup.
    /// </summary>
    private void OnDisable()
    {
        isStop = true;
        isTyping = false;
        Close();
    }
}
