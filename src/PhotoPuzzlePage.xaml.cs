using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Media;
using Microsoft.Maui.Dispatching;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Shapes;
using System.Reflection;
using System.IO;
using Microsoft.Maui.Storage;
using SkiaSharp;
using SkiaSharp.Views.Maui;
using SkiaSharp.Views.Maui.Controls;

namespace SlideZ;

/*
 * Photo Puzzle Page
 * User is given a screenful of puzzle pieces containing portions of a jumbled photo and
 * must click/touch on the puzzle pieces to shift them into empty space in an effort to reassemble
 * to original photo image. When completed, the "Check Words" button can be clicked to show the words
 * that have been formed by the image on the puzzle pieces. If the correct words are found, the user is
 * shown a congratulatory message.
 */
public partial class PhotoPuzzlePage : ContentPage
{
    SKBitmap bitmap;             // the photo to be used in the puzzle
    int sz=MauiProgram.sz;       // the size of the puzzle (number of pieces per row/col)
    public static int sz3;       // saves out sz so it can be set by the size selection page
    public static int sz2;       // used while actually processing the puzzle since player can change size in settings page in the middle of a game
    /// <summary>
    /// Indexed by word length minus 3, so entry 0 counts three-letter words. Each len2 entry must
    /// equal len times the word length, e.g. 300 × 3 = 900 and 500 × 4 = 2000, or the scans run
    /// past or stop short of the list text.
    /// </summary>
    int[] len = { 300, 500, 500, 500 };    // how many words in each number of letters list
    int[] len2 = { 900, 2000, 2500, 3000 };    // total number of letters per list
    int gm;  // 1 - game started, 0 - game not started

    public static PhotoPuzzlePage ppp;

    public Stopwatch stw = new Stopwatch();
    int emptyRow;                // empty row
    int emptyCol;                // empty column
    double tileSize;             // size of each puzzle piece in pixels
    bool isBusy = false;         // used to prevent reentrancy in the puzzle piece click/touch handler
    public static IDispatcherTimer timer; 

    /// <summary>
    /// Each entry is one resource read whole, treated as equal-width words packed with no
    /// separators. Index is word length minus 3.
    /// </summary>
    string[] wlist = new string[4];            // list of words corresponding to number of puzzle pieces
    string[] word=new string[6];               // current puzzle word list
    /// <summary>
    /// Picked by sz2. The last word of each list ends in a space that falls on the empty
    /// bottom-right cell, so only its first sz−1 letters ever reach a tile.
    /// </summary>
    string[][] sw = {new string[] { "LETS", "HAVE", "SOME", "FUN " }, new string[] { "THESE", "WORDS", "MAYBE", "BEING", "EASY " }, new string[] { "CRAFTY", "PEOPLE", "LIKING", "SLIDEZ", "PUZZLE", "WORDS " }};
    // starting word lists in case no word files are found
    PhotoPuzzleTile[,] tiles = new PhotoPuzzleTile[6,6];    // pointers to current puzzle tiles
    int width = 68;    // width of a puzzle piece in pixels
    int height = 68;   // height of a puzzle piece in pixels

    public PhotoPuzzlePage()
	{
        string word3;
        string word4;
        string word5;
        string word6;
        ppp = this;

        InitializeComponent();

        btn1.IsEnabled = false;

        // sz2 selects both sw[sz2] and the word lists, so sz must be 4, 5 or 6.
        sz2 = sz - 4;
        sz3 = sz2;
        gm = 0;
        timer = Dispatcher.CreateTimer();
        timer.Interval = TimeSpan.FromSeconds(1);
        timer.IsRepeating = true;
        // The timer ticks on the UI thread, so TickPassed can set label1 directly.
        timer.Tick += (s, e) =>
        {
            TickPassed();
        };
        timer.Start();

        // load puzzle word files from embedded resources
        word3 = "SlideZ.Resources.Raw.Three.txt";
        word4 = "SlideZ.Resources.Raw.Four.txt";
        word5 = "SlideZ.Resources.Raw.Five.txt";
        word6 = "SlideZ.Resources.Raw.Six.txt";
        var assembly = GetType().GetTypeInfo().Assembly;

        // Read order fixes the mapping: wlist[0] holds three-letter words up to wlist[3] for six.
        // GetManifestResourceStream returns null for a wrong name.
        using (var reader = new StreamReader(assembly.GetManifestResourceStream(word3)))
        {
            wlist[0] = reader.ReadToEnd();
        }

        using (var reader = new StreamReader(assembly.GetManifestResourceStream(word4)))
        {
            wlist[1] = reader.ReadToEnd();
        }
        using (var reader = new StreamReader(assembly.GetManifestResourceStream(word5)))
        {
            wlist[2] = reader.ReadToEnd();
        }
        using (var reader = new StreamReader(assembly.GetManifestResourceStream(word6)))
        {
            wlist[3] = reader.ReadToEnd();
        }


        // load photo
        string photo = "SlideZ.Resources.Images.letters.png";
        using (var reader = assembly.GetManifestResourceStream(photo))
        {
            bitmap = SKBitmap.Decode(reader);
        }

        SetupPuzzle();
    }

    // timer tick handler. just used to update elapsed time on screen.
    public void TickPassed()
    {

        TimeSpan ts;
        string elapsedTime;
        if (gm == 1)
        {
            ts = stw.Elapsed;
            elapsedTime = String.Format("{0:00}:{1:00}:{2:00}", ts.Hours, ts.Minutes, ts.Seconds);
            // show elapsed time on screen
            label1.Text = elapsedTime;
        }
        else
        {
            // if the puzzle size has been changed in settings page
            if (sz2 != sz3)
            {
                // reload puzzle
                for (int row = 0; row < sz; row++)
                {
                    // These loops still use the old sz, which is recomputed only afterwards. sz3
                    // is kept as size minus 4, hence the +4.
                    for (int col = 0; col < sz; col++)
                    {
                        if (tiles[row, col] != null)
                            tiles[row, col].Invalidate();
                    }
                }
                // save new size
                sz2 = sz3;
                // compute size of main array of puzzle pieces
                sz = sz3 + 4;

            }
        }
    }

    // handle changes to outer window dimensions
    void OnContentViewSizeChanged(object sender, EventArgs args)
    {

        var contentView = (ContentView)sender;
        double viewWidth = contentView.Width;
        double viewHeight = contentView.Height;

        if (viewWidth <= 0 || viewHeight <= 0)
            return;

        //If we are in portrait, the StackLayout will stack these vertically
        //(button on top, game underneath)
        if (viewWidth < viewHeight)
        {
            stackLayout.Orientation = StackOrientation.Vertical;
        }
        //Otherwise, it will place them horizontally
        //(button to the left, game on the right)
        else
        {
            stackLayout.Orientation = StackOrientation.Horizontal;
        }

        // Fits an sz × sz grid into the shorter side, e.g. 400 × 700 with sz 5 gives 80-pixel
        // tiles.
        tileSize = Math.Min(viewWidth, viewHeight) / sz;
        // set size of puzzle area
        absoluteLayout.WidthRequest = sz * tileSize;
        absoluteLayout.HeightRequest = sz * tileSize;

        // readjust position of puzzle pieces
        foreach (IView child in absoluteLayout.Children)
        {
            // Only tiles may be added to absoluteLayout, or this cast throws.
            PhotoPuzzleTile tile = (PhotoPuzzleTile)child;
            AbsoluteLayout.SetLayoutBounds(tile, new Rect(tile.Col * tileSize, tile.Row * tileSize, tileSize, tileSize));
        }
    }

    // handle click/touch on puzzle piece
    async void OnTileTapped(object parameter)
    {
        // isBusy stays set across the awaited slide, so taps during an animation or a shuffle are
        // dropped. Taps outside a game are ignored.
        if (isBusy || gm == 0)
            return;
        isBusy = true;
        PhotoPuzzleTile tile = (PhotoPuzzleTile)parameter;
        await ShiftIntoEmpty(tile.Row, tile.Col, 100);
        isBusy = false;
        // if puzzle now in correct order, enable check words button
        if (emptyRow == sz - 1 && emptyCol == sz - 1)
        {
            // The empty cell back at bottom-right is the only position where every other cell
            // holds a tile. Checkit(0) shows something only when every row is a listed word.
            Checkit(0);
            btn1.IsEnabled = true;
        }
        else
            btn1.IsEnabled = false;

    }

    // animate shifting of puzzle piece
    async Task ShiftIntoEmpty(int tappedRow, int tappedCol, uint length = 100)
    {
        int inc;
        int endCell;
        int cell;

        // logic for checking if the empty space and puzzle piece are in the same row or col and adjusting the pieces appropriately
        if (tappedRow == emptyRow && tappedCol != emptyCol)
        {
            // Example: empty at column 3, tapped column 0, gives inc −1, cell 2, endCell −1.
            // Columns 2, 1 and 0 each slide right in turn, nearest first.
            inc = Math.Sign(tappedCol - emptyCol);
            cell = emptyCol + inc;
            endCell = tappedCol + inc;

            // A tapped cell outside the empty cell's row and column, or the empty cell itself,
            // moves nothing.
            while (cell != endCell)
            {
                // Each AnimateTile moves the empty cell to the tile just moved. Passing the
                // current empty position on every call makes the next tile slide into it.
                await AnimateTile(emptyRow, cell, emptyRow, emptyCol, length);
                cell += inc;
            }
        }
        else if (tappedCol == emptyCol && tappedRow != emptyRow)
        {
            inc = Math.Sign(tappedRow - emptyRow);
            cell = emptyRow + inc;
            endCell = tappedRow + inc;

            while (cell != endCell)
            {
                await AnimateTile(cell, emptyCol, emptyRow, emptyCol, length);

                cell += inc;
            }
        }
    }

    // move one puzzle piece into empty space
    async Task AnimateTile(int row, int col, int newRow, int newCol, uint length)
    {
        // get reference to puzzle piece
        PhotoPuzzleTile animaTile = tiles[row, col];

        // compute destination in empty space
        Rect rect = new Rect(emptyCol * tileSize, emptyRow * tileSize, tileSize, tileSize);

        // animate movement of tile to the empty space
        await animaTile.LayoutTo(rect, length);

        // set new position for tile
        AbsoluteLayout.SetLayoutBounds(animaTile, rect);

        //  reset row/col data for puzzle piece
        tiles[newRow, newCol] = animaTile;
        // Row and Col feed the tap handler and the resize layout, so they must follow the tile.
        // SetLayoutBounds above keeps a later layout pass from returning the tile to its old
        // bounds.
        animaTile.Row = newRow;
        animaTile.Col = newCol;

        // set empty space position
        tiles[row, col] = null;
        emptyRow = row;
        emptyCol = col;
    }

    // logic for handling the click of the start puzzle/stop puzzle button
    async void OnRandomizeButtonClicked(object sender, EventArgs args)
    {
        Random rand = new Random();
        int letterIndex;
        string cont;
        int i;

        if (gm == 1)
        {
            // quitting puzzle
            cont = "";
            cont += "Quitting puzzle.\n\nHere's the original solution:\n";

            for (i = 0; i < sz; i++)
            {
                // The last word has only sz−1 letters.
                cont += word[i];
                cont += "\n";
            }

            await Navigation.PushAsync(new PickPhotoPage(cont));
        }

        else
        {
            // starting puzzle

            // disable size & start/stop buttons
            btn2.IsEnabled= false;
            btn0.IsEnabled = false;

            // change start puzzle button to stop puzzle
            btn0.Text="Stop Puzzle";

            // Blocks taps through both shuffles; LoadWords also sets gm to 1. LoadWords writes
            // every cell except bottom-right, so the empty cell must sit there on start, which
            // holds after setup and after a solve.
            isBusy = true;

            // load word list for current number of puzzle pieces
            LoadWords();

            // make random shifts to scamble puzzle pieces
            for (i = 0; i < sz * 8; i++)
            {
                // A column move then a row move. When rand picks the empty cell's own index, that
                // step moves nothing.
                await ShiftIntoEmpty(rand.Next(sz), emptyCol, 25);
                await ShiftIntoEmpty(emptyRow, rand.Next(sz), 25);
            }

            // load letters from the current word array and apply to each puzzle tile
            for (int row = 0; row < sz; row++)
            {
                for (int col = 0; col < sz; col++)
                {
                    if (tiles[row, col] != null)
                    {
                        // let − 65 maps 'A' to 0. The source slice is 68 pixels wide at index ×
                        // 68, e.g. 'C' takes x 136 to 204. Images are rebuilt only after the first
                        // shuffle, so the new letters never appear in solved order.
                        letterIndex = tiles[row, col].let - 65;
                        // crop the appropriate graphic from photo to create piece image

                        // make new photo
                        SKBitmap croppedBitmap = new SKBitmap(width, height);

                        // define the rectangle where the copy will be placed in the new picture
                        SKRect cropRect = new SKRect(0, 0, width, height);

                        // define the rectangle to be copied from the original
                        SKRect placementRect = new SKRect(letterIndex * width, 0, letterIndex * width + width, height);

                        // do the copying
                        using (SKCanvas canvas = new SKCanvas(croppedBitmap))
                        {
                            canvas.DrawBitmap(bitmap, placementRect, cropRect);
                        }
                        // display new image on screen in puzzle piece
                        ImageSource img = (SKBitmapImageSource)croppedBitmap;
                        tiles[row, col].SetImage(img);
                    }
                }
            }

            // scamble them up more
            for (i = 0; i < sz * 6; i++)
            {
                await ShiftIntoEmpty(rand.Next(sz), emptyCol, 25);
                await ShiftIntoEmpty(emptyRow, rand.Next(sz), 25);
            }
            // re-enable the stop puzzle button
            btn0.IsEnabled = true;

            // player can now interact with puzzle piece graphics
            isBusy = false;

            // begin timing game duration
            stw.Restart();
        }
    }

    // load a new word list for the current number of puzzle pieces
    void LoadWords()
    {
        // game rows and columns
        int wordIndex;
        Random rand = new Random();
        gm = 1;

        // select new words
        for (int i = 0; i < sz; i++)
        {
            if (i == sz - 1)
            {
                // The last row needs a word one letter shorter, taken from wlist[sz2]. For
                // example, sz 4 uses the three-letter list with a word index below 300 and offset
                // 3 × index.
                wordIndex = rand.Next(len[sz2]);    // fetch one less lentter since we need one for the empty assignment
                word[i] = wlist[sz2].Substring((sz - 1) * wordIndex, sz - 1);
            }
            else
            {
                wordIndex = rand.Next(len[sz2 + 1]);
                // Other rows take full sz-letter words from the next list.
                word[i] = wlist[sz2 + 1].Substring(sz * wordIndex, sz);

            }
        }

        // load the letters from the new words into the puzzle pieces
        for (int row = 0; row < sz; row++)
        {
            for (int col = 0; col < sz; col++)
            {
                if (row == sz - 1 && col == sz - 1)    // skip empty assignment
                {
                    continue;

                }
                // SRow and SCol record the solved position; Row and Col change as tiles slide.
                tiles[row, col].Row = tiles[row, col].SRow = row;
                tiles[row, col].Col = tiles[row, col].SCol = col;

                // Letters are assigned by solved position. Tiles still show the old images until
                // after the first shuffle.
                tiles[row, col].let = word[row][col];
            }
        }

    }

    // when application starts, set up the puzzle block display
    void SetupPuzzle()
    {
        // set initial row/col for empty space
        emptyRow = sz - 1;
        emptyCol = sz - 1;

        // load the initial word array to use for the letter assignments
        // (no words return for 3 row/cols so they are loaded here as constants)
        for (int row = 0; row < sz; row++)
        {
            // The built-in lists fill the first board before any game loads new words.
            word[row] = sw[sz2][row];

            for (int col = 0; col < sz; col++)
            {
                // assign all cells but empty one
                if (row == sz - 1 && col == sz - 1)
                {
                    tiles[row, col] = null;
                }
                else
                {
                    // create new puzzle piece
                    PhotoPuzzleTile tile = new PhotoPuzzleTile(row, col);

                    // assign letter from word array to puzzle piece
                    tile.let = word[row][col];
                    int letterIndex = tile.let - 65;
                    // crop the appropriate graphic from photo to create piece image

                    // make new photo
                    SKBitmap croppedBitmap = new SKBitmap(width, height);

                    // define the rectangle where the copy will be placed in the new picture
                    SKRect cropRect = new SKRect(0, 0, width, height);

                    // define the rectangle to be copied from the original
                    SKRect placementRect = new SKRect(letterIndex * width, 0, letterIndex * width + width, height);  // copy a slice of the picture

                    // do the copying
                    using (SKCanvas canvas = new SKCanvas(croppedBitmap))
                    {
                        canvas.DrawBitmap(bitmap, placementRect, cropRect);
                    }

                    // display new image on screem in puzzle piece
                    ImageSource img = (SKBitmapImageSource)croppedBitmap;

                    tile.SetImage(img);

                    // add handler for when player clicks/touches a puzzle piece
                    var tapGestureRecognizer = new TapGestureRecognizer { Command = new Command(OnTileTapped), CommandParameter = tile };
                    tile.GestureRecognizers.Add(tapGestureRecognizer);

                    // save puzzle piece for later use
                    tiles[row, col] = tile;
                    // position puzzle piece on screen
                    absoluteLayout.Children.Add(tile);
                }
            }
        }
    }

    // check the words formed on the puzzle pieces to check if the puzzle
    // is solved
    void Checkit(int g)
    {
        // load array with puzzle words
        string[] playerWords = new string[sz];           
        bool flg;
        bool[] found=new bool[sz];
        // gather the individual words from the individual pieces
        for (int row = 0; row < sz; row++)
        {
            char[] let;
            // make empty space a space
            if (row == sz - 1)
            {
                // The bottom row has one fewer letter because its last cell is empty.
                let = new char[sz - 1];
            }
            else
            {
               let = new char[sz];
            }
            // fetch the word from the individual puzzle piece
            for (int col = 0; col < sz; col++)
            {
                if (row == sz - 1 && col == sz - 1)
                    break;
                // Reads every cell but bottom-right, so the empty cell must be there or this
                // dereferences null.
                let[col] = tiles[row, col].let;
            }
            // load the gathered word into the array
            playerWords[row] = new string(let);
        }

        flg = true;

        // check if the gathered words are in the current dictionary
        // if all the words are found, the player gets congradulated for 
        // solving the puzzle
        for (int row = 0; row < sz; row++)
        {
            found[row]=FindWord(playerWords[row]);
            if (!found[row])
                flg = false;
        }

        if (flg==true)
            ShowWords(playerWords,0,found);   // player did it!
        else
        {
            // Only a manual check (g = 1) reports a partial result; the automatic check stays
            // silent unless all rows match.
            if (g == 1)            // show words status is player checked them manually and didn't finish
                ShowWords(playerWords,g,found);
        }
    }

    // used for validating player's constructed words at the end of the
    // puzzle against the current dictionary
    bool FindWord(string s)
    {
        int found;
        
        int sm = s.Length;
        // Word length 3 to 6 maps to list 0 to 3. Any other length indexes past len2 and wlist.
        int k = sm - 3;

        found = 0;

        // Steps one word at a time, e.g. length 4 checks offsets 0, 4, 8 … 1996 of the four-letter
        // list.
        for (int i = 0; i < len2[k]; i += sm)
        {
            if (wlist[k].Substring(i, sm) == s)
            {
                found = 1;
                break;
            }
        }
        return found==1 ? true : false;   // if found, definitely!
    }

    void OnCheckButtonClicked(object sender, EventArgs args)
    {
        // on the manual "check words" button pressed

        if (gm == 0)
            return;

        Checkit(1);
    }

    // click of the set puzzle size button
    async void OnSettingsClicked(object sender,EventArgs args)
    {
        if (gm == 1)
            return;

        await Navigation.PushAsync(new RotatePhotoPage());
    }

    // show the result of the puzzle attempt
    async void ShowWords(string[] playerWords,int entry,bool[] found)
    {
        string content="";
        int i;

        if (entry==0)
        {
            // puzzle was solved!
            gm = 0;

            // stop game timer.  record game time.
            stw.Stop();

            // enable new stat game button
            btn2.IsEnabled = true;

            // disable check words button, change start game button back to it's starting state
            btn1.IsEnabled = false;

            btn0.Text = "Start Puzzle";

            // The count persists between runs through Preferences. "unsolved" is only read here.
            int j = Preferences.Get("solved", 0);
            j++;
            Preferences.Set("solved", j);

            int k = Preferences.Get("unsolved", 0);

            content += "Congrats, you solved it!\nThe original solution:\n";
            for (i=0; i<sz; i++)
            {
                content+=word[i];
                content+="\n";
            }
            content += "Your solution:\n";
            for (i = 0; i < sz; i++)
            {
                content+= playerWords[i];
                content += "\n";
            }

            string content2;
            string content3;

            content2 = "Solved in: ";
            content2 += label1.Text;
            content += content2;
            content+="\n";
            content2=j.ToString("D");
            content3 = k.ToString("D");
            content += "\nPuzzles solved: ";
            content += content2;
            content += "\nPuzzles abandoned: ";
            content += content3;

            // Cleared only after the solve time was copied into the message.
            label1.Text = "";
        }

        else
        {
            // puzzle not solved
            // show results of the player's attempt
            string tagy = " - Yes\n";
            string tagn = " - No\n";
            for (i=0; i<sz; i++)
            {
                content+=playerWords[i];
                if (found[i])
                {
                    content += tagy;
                }
                else
                    content += tagn;
            }
        }

        // The built text is passed to CropPhotoPage for display.
        await Navigation.PushAsync(new CropPhotoPage(content));   // content of message box
        btn1.IsEnabled = false;
    }

}
