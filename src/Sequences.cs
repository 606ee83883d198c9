/*
 * DOTween demo: one sequence moves, rotates and squashes target, then repeats four times, back and
 * forth.
 */
using UnityEngine;
using DG.Tweening;

//这是一个Sequence如果你用Doc英文文档它包含了一个动画序列
//你必须在序列中把Tween添加进去切记所有的动画都会按照你添加的顺序依次执行
//当然你也可以使用Join来让每个动画要求都能在当前block播放
public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence mySequence = DOTween.Sequence();
        mySequence.Append(target.DOMoveY(2, 1));
        //这是一个Join意思是这些动画会同时进行将会合成为一个block
        mySequence.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        mySequence.Append(target.DOScaleY(.2f, 1));
        // Duration() is 2 at this point, from two one-second blocks, so the +4 move on X spans the
        // whole sequence.
        mySequence.Insert(0, target.DOMoveX(4, mySequence.Duration()).SetRelative());//Insert允许我们设定添加的动画的开始时间
        mySequence.SetLoops(4, LoopType.Yoyo);
        //循环上面的动画执行四次参数LoopType.Yoyo意思是动画执行一次后进入下一次循环但是通过SetLoops方法会让动画反向进行返回到动画起始点
    }
}
