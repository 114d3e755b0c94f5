/*
 * Drives the main menu by swapping the main, credits and mode-selection screens behind
 * ScreenTransition's foreground. The foreground slides in to cover the screen, the swap runs in
 * its completion callback, and then the foreground slides out again. The static _playSelected
 * keeps its value when a new MainMenu starts, so after Play the menu opens straight on mode
 * selection. ExitButton is disabled while a sub-screen or a level-selection transition is active,
 * and re-enabled by Back or by dismissing the exit dialog. _currentScreen records which sub-screen
 * Back must hide.
 */
using UnityEngine;
using com.evnetec.minigames.core;
using com.evnetec.minigames.gui.dialog;
using com.evnetec.minigames.util;

namespace com.evnetec.minigames.screens {
        public class MainMenu : MonoBehaviour {

                /// <summary>
                /// Static, so it survives into the next MainMenu instance; Play sets it and Back
                /// clears it.
                /// </summary>
                private static bool _playSelected;

                public UIButton ExitButton;
                public AudioClip Music;
                public CachedScreen MainScreen;
                public CachedScreen CreditsScreen;
                public CachedScreen ModeSelection;
                public ScreenTransition ScreenTransition;

                private CachedScreen _currentScreen;

                public Color InitialForegroundColor = Color.white;

                private void Start() {
                        Singleton<AudioPlayer>.Instance.PlayMusic(Music);
                        if (_playSelected) {
                                ShowGameModes();
                        } else {
                                CreditsScreen.Hide();
                                ModeSelection.Hide();
                                MainScreen.Show();
                                // Uncovers the menu after a 0.1 s delay, sliding the foreground to
                                // the no-header position tinted with InitialForegroundColor.
                                ScreenTransition.HideForeground(0.1f, false, InitialForegroundColor, null);
                                // The rating check runs only on the main-screen path, not when
                                // returning directly to mode selection.
                                Singleton<GameController>.Instance.CheckRating(false);
                        }
                }

                public void Play() {
                        _playSelected = true;
                        ScreenTransition.ShowForeground(false, true, ShowGameModes);
                }

                private void ShowGameModes() {
                        ExitButton.isEnabled = false;

                        MainScreen.Hide();
                        ModeSelection.Show();
                        _currentScreen = ModeSelection;

                        // HideForeground first resets the foreground to cover the screen, so this
                        // works both from Start, with no ShowForeground before it, and from Play's
                        // callback.
                        ScreenTransition.HideForeground(true, true);
                }

                public void Back() {

                        ScreenTransition.ShowForeground(true, true, () => {
                                if (_currentScreen != null) {
                                        _currentScreen.Hide();
                                }
                                _currentScreen = null;
                                MainScreen.Show();
                                ExitButton.isEnabled = true;

                                ScreenTransition.HideForeground(false, true);
                        });

                        // Cleared immediately rather than in the callback, so it is reset even if
                        // ShowForeground drops the request because another transition is still
                        // playing.
                        _playSelected = false;
                }

                public void ClassicSelected() {
                        ExitButton.isEnabled = false;
                        ScreenTransition.ShowForeground(true, true, delegate {
                                // The level selection starts only after the foreground fully
                                // covers the menu; ClassicSelected passes 0 and ChallengeSelected
                                // passes 1.
                                Singleton<GameController>.Instance.GotoLevelSelection(0);
                        });
                }

                public void ChallengeSelected() {
                        ExitButton.isEnabled = false;
                        ScreenTransition.ShowForeground(true, true, delegate {
                                Singleton<GameController>.Instance.GotoLevelSelection(1);
                        });
                }

                public void Credits() {
                        ExitButton.isEnabled = false;
                        ScreenTransition.ShowForeground(false, true, () => {
                                MainScreen.Hide();
                                CreditsScreen.Show();
                                _currentScreen = CreditsScreen;

                                ScreenTransition.HideForeground(true, true);
                        });
                }

                public void Exit() {
                        // BackPressed is asked first, and the confirmation dialog appears only
                        // when it returns false.
                        if (!Singleton<GameController>.Instance.BackPressed()) {
                                ShowConfirmation();
                        }
                }

                private void ShowConfirmation() {
                        ExitButton.isEnabled = false;

                        // Confirming calls GameController.Exit; cancelling re-enables the exit
                        // button that was disabled just above.
                        Singleton<GameController>.Instance.DialogManager.ShowConfirmation(DialogType.Alert,
                                    "are you sure you want to exit?",
                                    Singleton<GameController>.Instance.Exit, delegate {
                                            ExitButton.isEnabled = true;
                                    });
                }
        }
}
