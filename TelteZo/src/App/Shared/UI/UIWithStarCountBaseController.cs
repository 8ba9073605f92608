/*
 * Updates a star-count view whose instance a subclass supplies through UIWithStarCount.
 */
using TelteZo.CoreObjects.Players;

namespace TelteZo.App.Shared.UI
{
    public abstract class UIWithStarCountBaseController
    {
        protected UIWithStarCountBaseController() { }


        protected abstract IUIWithStarCount UIWithStarCount { get; }


        protected void OnPlayerStarsChanged(object sender, StarsChangedEventArgs args)
        {
            // Only increases are animated: a change of +10 to 9010 animates, while a change of 0
            // or a decrease sets the count directly.
            if(args.Changement > 0)
            {
                SetCurrentStarsWithAnimation(args.NewCount);
            }
            else
            {
                SetCurrentStars(args.NewCount);
            }
        }


        protected void SetCurrentStars(int starCount)
        {
            UIWithStarCount.SetStarCountDirectly(starCount);
        }


        protected void SetCurrentStarsWithAnimation(int starCount)
        {
            UIWithStarCount.SetStarCountWithAnimation(starCount);
        }
    }
}
