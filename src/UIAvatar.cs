/*
 * Base for battle avatars. Awake stores the starting local position, and PlayAttack puts the
 * avatar beside the enemy given to SetEnemy, then a coroutine moves it back after half a second.
 */
using System.Collections;
using UnityEngine;

public abstract class UIAvatar : MonoBehaviour
{
    protected Vector3 posStart;
    protected Transform tfEnemyAttack;
    public abstract void SetAvatar(string avatar);
    public abstract void SetAvatar(System.Collections.Generic.List<ItemInfoModel> data);
    protected virtual void Awake()
    {
        posStart = transform.localPosition;
    }
    public void SetActive(bool active)
    {
        gameObject.SetActive(active);
    }
    public void SetEnemy(Transform enemy)
    {
        tfEnemyAttack = enemy;
    }
    public virtual void PlayAttack()
    {
        // SetEnemy must run first. The gap is 120 times scale.x, so a mirrored avatar with scale.x
        // of -1 stands 120 units on the enemy's other side.
        transform.localPosition = tfEnemyAttack.localPosition - new Vector3(transform.localScale.x * 120, 0, 0);
        StartCoroutine(MoveToStart());
    }
    protected virtual IEnumerator MoveToStart()
    {
        yield return new WaitForSeconds(0.5f);
        this.transform.localPosition = posStart;
    }
    public virtual void PauseAnimation()
    {

    }
    public virtual void PlayAnimation()
    {

    }

}
