// Jobs 19-22: revealing own cards by swiping, cards, the table's buttons, its animations and sound.
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;
using static Scenes;

/// <summary>
/// Builds the table's objects by hand from nodes and components, then drives the card stack,
/// swipes, buttons, animations and sounds frame by frame through the engine host.
/// </summary>
public class TableTests : ClientTest
{
    /// <summary>
    /// Every sprite and clip is its own object, so an identity check tells which one a renderer
    /// shows or which sound played.
    /// </summary>
    readonly Sprite back = Blank();
    readonly Sprite[] faces = Enumerable.Range(0, 52).Select(_ => Blank()).ToArray();
    readonly AudioClip flip = new AudioClip(), chipFail = new AudioClip(), click = new AudioClip();
    ShanStackCardNewController stack;
    ShanAnimationController anim;
    CardModel[] cards = new CardModel[3];
    Text point;

    /// <summary>
    /// The stack's progress lives in the animator's integer "state", which the tests set and read.
    /// </summary>
    int State => stack.animator.GetInteger("state");

    /// <summary>
    /// Builds an inactive table so every field can be wired before activation, then activates it
    /// and runs one frame so start-up code sees the finished setup.
    /// </summary>
    void Table(params int[] index)
    {
        GameObject table = Node("Table", null, false);
        Node("Swipe", table.transform).AddComponent<SwipeShanController>();
        GameObject s = Node("StackMe", table.transform);
        stack = s.AddComponent<ShanStackCardNewController>();
        stack.animator = s.AddComponent<Animator>();
        for (int i = 0; i < 3; i++)
        {
            GameObject c = Node("Card" + i, s.transform);
            // The three cards sit at x -1.5, 0 and 1.5 around the stack.
            c.transform.localPosition = new Vector3(1.5f * i - 1.5f, 0, 0);
            c.AddComponent<SpriteRenderer>();
            cards[i] = c.AddComponent<CardModel>();
            (cards[i].faces, cards[i].cardBack, cards[i].cardIndex) = (faces, back, index[i]);
            // Only cards 1 and 2 get colliders, disabled at first, and these become the stack's
            // two reveal colliders.
            if (i > 0)
            {
                c.AddComponent<BoxCollider2D>().enabled = false;
            }
        }
        (stack.boxColliderCard1, stack.boxColliderCard2) = (cards[1].GetComponent<BoxCollider2D>(), cards[2].GetComponent<BoxCollider2D>());
        ShanGameState game = table.AddComponent<ShanGameState>();
        (game.stackCardMe, game.textPointMe) = (stack, point = Add<Text>("PointMe", table.transform));
        AudioAllManager audio = table.AddComponent<AudioAllManager>();
        // The sound prefab gets an AudioSource so each sound copy can play.
        audio.soundActionPrefab = EngineHost.Prefab("SoundAction");
        audio.soundActionPrefab.AddComponent<AudioSource>();
        table.AddComponent<ShanAudioManager>().soundFlipCard = flip;
        anim = table.AddComponent<ShanAnimationController>();
        // Prefabs are placed at (2, 2) so a test can tell whether a spawned copy kept that spot or
        // was moved.
        GameObject P(string name) { GameObject p = EngineHost.Prefab(name); p.transform.position = new Vector3(2, 2, 0); return p; }
        (anim.startGamePrefab, anim.meWinPrefab, anim.meLosePrefab, anim.meDrawPrefab) = (P("StartGame"), P("MeWin"), P("MeLose"), P("MeDraw"));
        (anim.waitingGamePrefab, anim.chipFailPrefab, anim.soundChipFail) = (P("Waiting"), P("ChipFail"), chipFail);
        table.SetActive(true);
        EngineHost.Frame();
    }

    /// <summary>
    /// Sends a swipe as three frames at screen height 360: press at x, move to x plus dx, release
    /// at x plus dx, through either touch or mouse input.
    /// </summary>
    static void Swipe(float x, float dx, bool touch)
    {
        void Put(float at, TouchPhase phase, bool down)
        {
            if (touch)
            {
                EngineHost.SetTouches(new Touch { position = new Vector2(at, 360), phase = phase });
            }
            else
            {
                EngineHost.SetMouse(new Vector3(at, 360, 0), down);
            }
            EngineHost.Frame();
        }
        Put(x, TouchPhase.Began, true);
        Put(x + dx, TouchPhase.Moved, true);
        Put(x + dx, TouchPhase.Ended, false);
    }

    /// <summary>
    /// Counts the root-level copies made from the named prefab.
    /// </summary>
    static int Count(string name) => EngineHost.Roots.Count(g => g.name == name + "(Clone)");

    static void Tap(GameObject button) => button.GetComponent<Button>().onClick.Invoke();

    [Fact]
    public void RightSwipesRevealCardOneThenCardTwoAndShowThePoint()
    {
        Table(3, 14, 20);
        // Card 0 is turned face up by hand before the stack shows two cards, so the first swipe
        // can only reveal card 1.
        stack.onSetCardNameMe();
        cards[0].isFaceUp = true;
        stack.onShow2Card();
        // A rightward mouse swipe starting at 640 lands on card 1.
        Swipe(640, 80, false);
        Assert.True(cards[1].isFaceUp);
        // Revealing card 1 moves the state to 7, disables its collider and updates the point text.
        Assert.Equal((7, false, "6"), (State, stack.boxColliderCard1.enabled, point.text));
        stack.eventOnShowCard();
        // Only the two revealed cards show faces, and card 2 keeps the back.
        Assert.Equal(new[] { faces[3], faces[14], back }, cards.Select(c => c.getSpriteRenderer().sprite));
        stack.onXoeBai3OneMoreCard();
        // After the extra card step, a rightward touch swipe at 790 reveals card 2 and moves the
        // state to 10.
        Swipe(790, 80, true);
        Assert.True(cards[2].isFaceUp);
        Assert.Equal((10, false, "4"), (State, stack.boxColliderCard2.enabled, point.text));
    }

    [Fact]
    public void SwipesOffTheCardLeftwardOrInAnotherStateRevealNothing()
    {
        Table(3, 14, 20);
        stack.onSetCardNameMe();
        stack.onShow2Card();
        // These swipes start off card 1, go leftward, or start at 790 before card 2's turn, and
        // none of them may reveal a card.
        Swipe(300, 80, false);
        Swipe(640, -80, true);
        Swipe(790, 80, false);
        // After this method no swipe reveals either card, and the state ends at 2.
        stack.onXoeAndLatOneMoreCard();
        Swipe(640, 80, true);
        Assert.False(cards[1].isFaceUp || cards[2].isFaceUp);
        Assert.Equal(2, State);
    }

    /// <summary>
    /// Each row gives a method, the starting state, the expected state and the expected collider
    /// flags.
    /// </summary>
    [Theory]
    [InlineData("onShowCardLast", 1, 7, false, false)]
    [InlineData("onShowCardLast", 9, 10, false, false)]
    [InlineData("onShowCardLast", 3, 3, false, false)]
    [InlineData("onShow2Card", 0, 1, true, false)]
    [InlineData("onXoeAndLatOneMoreCard", 8, 2, false, false)]
    [InlineData("onXoeBai3OneMoreCard", 0, 3, false, false)]
    [InlineData("onXoeBai3OneMoreCard", 8, 2, false, false)]
    [InlineData("onXoeBai3OneMoreCard", 7, 9, false, true)]
    [InlineData("onXoeBai3OneMoreCard", 1, 1, true, false)]
    [InlineData("onShowCard", 0, 8, false, false)]
    [InlineData("onShowCard", 3, 5, false, false)]
    [InlineData("onShowCard", 4, 6, false, false)]
    [InlineData("onShowCard", 1, 7, false, false)]
    [InlineData("onShowCard", 9, 10, false, false)]
    [InlineData("onShowCard", 2, 2, false, false)]
    public void StackMethodsMoveTheAnimatorStateAndTheColliders(string method, int from, int to, bool card1, bool card2)
    {
        Table(0, 0, 0);
        // The colliders start enabled only in the states that use them: card 1 in state 1 and card
        // 2 in state 9.
        stack.animator.SetInteger("state", from);
        (stack.boxColliderCard1.enabled, stack.boxColliderCard2.enabled) = (from == 1, from == 9);
        // Calls the named public method by reflection so one theory covers all of them.
        typeof(ShanStackCardNewController).GetMethod(method).Invoke(stack, null);
        // The stack reports state one up exactly when the new state is 1; for example onShow2Card
        // from 0 goes to 1 and enables card 1's collider, and onXoeBai3OneMoreCard from 7 goes to
        // 9 and enables card 2's.
        Assert.Equal((to, card1, card2, to == 1), (State, stack.boxColliderCard1.enabled, stack.boxColliderCard2.enabled, stack.isStackStateOneUp()));
    }

    [Fact]
    public void CardShowsFaceOrBackSortsTintsAndFlipsSwappingHalfway()
    {
        GameObject go = Node("Card", null, false);
        SpriteRenderer r = go.AddComponent<SpriteRenderer>();
        CardModel card = go.AddComponent<CardModel>();
        CardFlipper flipper = go.AddComponent<CardFlipper>();
        (card.faces, card.cardBack, card.cardIndex, card.isFaceUp) = (faces, back, 5, true);
        (card.colorNormal, card.colorDark) = (Color.white, new Color(0.5f, 0.5f, 0.5f, 1));
        // The curve falls from 1 to 0 at half a second and rises back to 1 at one second, so the
        // card narrows and then widens.
        flipper.animationCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.5f, 0), new Keyframe(1, 1));
        go.SetActive(true);
        // With isFaceUp set, the toggle shows the face at the card's index.
        card.ToggleFace();
        Assert.Same(faces[5], r.sprite);
        card.ToggleFace(false);
        Assert.Same(back, r.sprite);
        card.setSortingOrder(7);
        card.hideShowSpriteRenderer(false);
        card.changeColorCard(true);
        Assert.Equal((7, false, card.colorDark), (r.sortingOrder, r.enabled, r.color));
        card.changeColorCard(false);
        Assert.Equal(Color.white, r.color);
        // At 0.2 seconds the card is still narrowing and shows the old sprite; by 0.7 seconds,
        // past the halfway swap, it shows the new face and takes index 9.
        flipper.FlipCard(back, faces[9], 9);
        EngineHost.Run(0.2f);
        Assert.Same(back, r.sprite);
        Assert.True(go.transform.localScale.x < 0.9f);
        EngineHost.Run(0.5f);
        Assert.Equal((faces[9], 9), (r.sprite, card.cardIndex));
        // An index of -1 is expected to end on the back and leave the card's index at 9.
        flipper.FlipCard(faces[9], faces[2], -1);
        EngineHost.Run(0.7f);
        Assert.Equal((back, 9), (r.sprite, card.cardIndex));
    }

    ShanButtonController bc;
    ShanPanelBtDealer dealer;
    ShanPanelBtUserNormal user;
    ShanPanelBTBetController bet;
    TextMeshProUGUI bank;

    /// <summary>
    /// Builds the button panels inactive; each button gets its click handler and an inactive Light
    /// child, and the dealer and user More buttons share one handler.
    /// </summary>
    void Buttons()
    {
        GameObject root = Node("Buttons", null, false);
        bc = root.AddComponent<ShanButtonController>();
        // A local helper that returns the button object and gives its light through the out
        // parameter.
        GameObject Bt(Component panel, string name, UnityAction tap, out GameObject light)
        {
            Button b = Add<Button>(name, panel.transform, false);
            b.onClick.AddListener(tap);
            light = Node("Light", b.transform, false);
            return b.gameObject;
        }
        dealer = bc.shanPanelBtDealer = Add<ShanPanelBtDealer>("Dealer", root.transform);
        dealer.btShow3Card = Bt(dealer, "Show3", bc.onLightOnShow3Card, out dealer.lightShow3Card);
        dealer.btGetMoreCard = Bt(dealer, "More", bc.onLightOnGetMoreCard, out dealer.lightGetMoreCard);
        dealer.btShowAll = Bt(dealer, "All", bc.onLightOnShowAll, out dealer.lightShowAll);
        user = bc.shanPanelBtUserNormal = Add<ShanPanelBtUserNormal>("User", root.transform);
        user.btCancel = Bt(user, "Cancel", bc.onLightOnShowCancel, out user.lightCancel);
        user.btGetMoreCard = Bt(user, "More", bc.onLightOnGetMoreCard, out user.lightGetMoreCard);
        bet = bc.shanPanelBTBetController = Add<ShanPanelBTBetController>("Bet", root.transform, false);
        (bet.textMinDeck, bet.textMediumDeck) = (Add<TextMeshProUGUI>("Min", bet.transform), Add<TextMeshProUGUI>("Medium", bet.transform));
        (bet.textBigDeck, bet.textAllIn) = (Add<TextMeshProUGUI>("Big", bet.transform), Add<TextMeshProUGUI>("AllIn", bet.transform));
        // The bet panel's buttons are not kept in fields, so the tests find them by name.
        foreach (var (name, tap) in new (string, UnityAction)[] { ("BtBig", bet.onClickBetBig), ("BtAllIn", bet.onClickAllIn), ("BtRaise", bet.onClickRaiseSummit) })
        {
            Add<Button>(name, bet.transform).onClick.AddListener(tap);
        }
        bc.viewMoneyBank = Add<SlidingNumber>("Bank", root.transform);
        bank = bc.viewMoneyBank.textNumber = Add<TextMeshProUGUI>("BankText", bc.viewMoneyBank.transform);
        root.SetActive(true);
        EngineHost.Frame();
    }

    /// <summary>
    /// Reads each object's own active flag, not whether its parents are active.
    /// </summary>
    static bool[] On(params GameObject[] objects) => objects.Select(o => o.activeSelf).ToArray();

    [Fact]
    public void CardButtonsRouteByRoleAndTheirLightsToggle()
    {
        Buttons();
        // For a normal player only the user panel's two buttons show.
        bc.onShowGetMoreCard();
        Assert.Equal(new[] { true, true, false }, On(user.btCancel, user.btGetMoreCard, dealer.btGetMoreCard));
        // Tapping the selected button a second time clears the choice to -1 and turns its light
        // off.
        Tap(user.btGetMoreCard);
        Assert.Equal((1, true), (bc.getIndexButtonSelect(), user.lightGetMoreCard.activeSelf));
        Tap(user.btGetMoreCard);
        Assert.Equal((-1, false), (bc.getIndexButtonSelect(), user.lightGetMoreCard.activeSelf));
        Tap(user.btCancel);
        // Dealer handlers called while not the dealer leave the cancel choice at 0 and the dealer
        // panel unset.
        bc.onLightOnShow3Card();
        bc.onLightOnShowAll();
        Assert.Equal((0, true, -1), (bc.getIndexButtonSelect(), user.lightCancel.activeSelf, dealer.ChoseButton));
        // Dealing keeps the user buttons, while showdown hides them.
        bc.onHideBtCardChangeState(ShanUtils.STATE_MSG_DEALCARDS);
        Assert.True(user.btCancel.activeSelf);
        bc.onHideBtCardChangeState(ShanUtils.STATE_MSG_SHOWDOWN);
        Assert.Equal(new[] { false, false }, On(user.btCancel, user.btGetMoreCard));

        // As dealer, the three dealer buttons show and the user panel stays hidden.
        bc.IsDealer = true;
        bc.onShowGetMoreCard();
        Assert.Equal(new[] { true, true, true, false }, On(dealer.btShow3Card, dealer.btGetMoreCard, dealer.btShowAll, user.btCancel));
        Tap(dealer.btShow3Card);
        Assert.Equal(0, bc.getIndexButtonSelect());
        // Choosing another dealer button moves the selection and leaves only that button's light
        // on.
        Tap(dealer.btShowAll);
        Assert.Equal(2, bc.getIndexButtonSelect());
        Assert.Equal(new[] { false, false, true }, On(dealer.lightShow3Card, dealer.lightGetMoreCard, dealer.lightShowAll));
        Tap(dealer.btShowAll);
        Assert.Equal(-1, bc.getIndexButtonSelect());
        Tap(dealer.btGetMoreCard);
        Assert.Equal(1, bc.getIndexButtonSelect());
        bc.onHideShow3Card();
        Assert.Equal(new[] { false, true }, On(dealer.btShow3Card, dealer.btShowAll));
        bc.resetButtonSelect();
        Assert.Equal((-1, -1, false, false), (dealer.ChoseButton, user.ChoseButton, dealer.lightGetMoreCard.activeSelf, user.lightCancel.activeSelf));
    }

    [Fact]
    public void BetButtonsShowTheAmountsKeepTheRaiseHideAtDealAndBankCounts()
    {
        Buttons();
        // The quick-bet list feeds the min, medium and big buttons, maxBet feeds all-in, and the
        // first argument sets the starting raise.
        bc.setButtonBet(500, new ShanQuickBet { maxBet = 2500000, listQuickBet = new List<long> { 1000, 5000, 20000 } });
        Assert.Equal(new long[] { 1000, 5000, 20000, 2500000, 500 }, new[] { bc.getMoneyBtMin(), bc.getMoneyBtMedium(), bc.getMoneyBtBig(), bc.getMoneyMax(), bc.getMoneyRaiseSelect() });
        // Amounts are shortened on the buttons, so 2,500,000 is shown as "2M".
        Assert.Equal(new[] { "1K", "5K", "20K", "2M" }, new[] { bet.textMinDeck, bet.textMediumDeck, bet.textBigDeck, bet.textAllIn }.Select(t => t.text));
        bc.onShowButonBet();
        Assert.True(bet.gameObject.activeSelf);
        Tap(bet.transform.Find("BtAllIn").gameObject);
        Tap(bet.transform.Find("BtBig").gameObject);
        // Raise takes the last tapped amount, 20000 from Big after all-in, and marks the raise as
        // the summit bet.
        Tap(bet.transform.Find("BtRaise").gameObject);
        Assert.Equal((20000L, true), (bc.getMoneyRaiseSelect(), bc.isBtRaiseIsBetSummit()));
        // Showdown leaves the bet panel up, while dealing, or the call with no state, hides it.
        bc.onHideBtChipChangeState(ShanUtils.STATE_MSG_SHOWDOWN);
        Assert.True(bet.gameObject.activeSelf);
        bc.onHideBtChipChangeState(ShanUtils.STATE_MSG_DEALCARDS);
        Assert.False(bet.gameObject.activeSelf);
        // Showing the panel again clears the summit flag.
        bc.onShowButonBet();
        Assert.False(bc.isBtRaiseIsBetSummit());
        bc.onHideBtChipChangeState();
        Assert.False(bet.gameObject.activeSelf);
        // The bank counts up over time: at 0.2 seconds it has not reached 12000, and by 1.2
        // seconds it has.
        bc.onViewMoneyBank(12000);
        EngineHost.Run(0.2f);
        Assert.NotEqual(TextUtils.FormatMoney(12000), bank.text);
        EngineHost.Run(1f);
        Assert.Equal(TextUtils.FormatMoney(12000), bank.text);
    }

    [Fact]
    public void AnimationsAppearAndGoAfterTheirTimesWithOneWaitingAndTheChipSprite()
    {
        Table(0, 0, 0);
        string[] shown = { "StartGame", "MeWin", "MeLose", "MeDraw", "ChipFail" };
        anim.startAniStartGame();
        anim.startAniMeWin();
        anim.startAniMeLose();
        anim.startAniMeDraw();
        anim.startAniChipFail();
        anim.startAniWaiting();
        // A second waiting call must not make a second copy.
        anim.startAniWaiting();
        EngineHost.Frame();
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 1 }, shown.Append("Waiting").Select(Count));
        // The start-game copy keeps the prefab's x of 2, while the win copy is moved to x 0.
        Assert.Equal((2f, 0f), (EngineHost.Find("StartGame(Clone)").transform.position.x, EngineHost.Find("MeWin(Clone)").transform.position.x));
        // The start-game copy is gone by 1.45 seconds; the other four outlast it but are gone by
        // 1.95, and waiting stays until it is stopped.
        EngineHost.Run(1.45f);
        Assert.Equal(new[] { 0, 1, 1, 1, 1 }, shown.Select(Count));
        EngineHost.Run(0.5f);
        Assert.Equal(new[] { 0, 0, 0, 0, 0, 1 }, shown.Append("Waiting").Select(Count));
        anim.stopAniWaiting();
        EngineHost.Frame();
        Assert.Equal(0, Count("Waiting"));

        ShanXCountChip chip = Node("Chip").AddComponent<ShanXCountChip>();
        (chip.X3Sprite, chip.X5Sprite, chip.spriteRendererView) = (Blank(), Blank(), chip.gameObject.AddComponent<SpriteRenderer>());
        chip.setXCountChipView(5);
        Assert.Same(chip.X5Sprite, chip.spriteRendererView.sprite);
        chip.setXCountChipView(3);
        // A value of 4 changes nothing, so the 3 sprite remains.
        chip.setXCountChipView(4);
        Assert.Same(chip.X3Sprite, chip.spriteRendererView.sprite);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void TableSoundsPlayOnlyWhileSoundIsOn(bool sound)
    {
        // The sound setting is set before the table is built.
        LocalDataManager.Instance.HasSound = sound;
        Table(0, 0, 0);
        SoundManager sounds = Node("Sounds").AddComponent<SoundManager>();
        (sounds.buttonSFXAudioSource, sounds.audioButtonClick) = (sounds.gameObject.AddComponent<AudioSource>(), click);
        anim.startAniChipFail();
        stack.eventFlipCard();
        sounds.PlaySoundClicked();
        // Of the three click calls, only two are expected to play.
        sounds.PlaySoundClicked(false);
        sounds.PlaySoundClicked(true);
        Assert.Equal(sound ? new[] { chipFail, flip, click, click } : new AudioClip[0], EngineHost.Played);
        // Two sound copies are spawned while sound is on, and all of them are gone after 5.1
        // seconds.
        Assert.Equal(sound ? 2 : 0, Count("SoundAction"));
        EngineHost.Run(5.1f);
        Assert.Equal(0, Count("SoundAction"));
    }
}
