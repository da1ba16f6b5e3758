/*
 * Lets Lua check whether a sound source is still playing.
 */
using UnityEngine;
using UniLuaBinder;

namespace Battle
{
  namespace Lua
  {
    [Class("Battle.CriSource")]
    public class CriSource
    {
      private CriAtomSource source_;

      public CriSource(CriAtomSource source)
      {
        source_ = source;
      }

      public bool IsPlaying()
      {
        // A missing source counts as not playing. Preparing and playing both count as playing.
        if (source_ == null)
          return false;

        switch (source_.status)
        {
          case CriAtomSource.Status.Prep:
          case CriAtomSource.Status.Playing:
            return true;
          default:
            return false;
        }
      }
    }
  }
}
