using System; using System.Collections.Generic; using System.Linq; using System.Threading; using Microsoft.Xna.Framework; using Microsoft.Xna.Framework.Graphics;
namespace Spoids{
	internal class LeaderBoardsConnection{
		/*These are the password and such for the sql server*/
		private static readonly string server = Environment.GetEnvironmentVariable("SPOIDS_LEADERBOARD_SERVER") ?? "203.0.113.10";
		private const string user = "<db-user>";
		private const string pass = "<db-password>";
		private const string dataBase = "scores";
		
		private MySqlNetworking connection;
		private Thread connectionThread;
		
		private float alpha;
		private bool done;
		
		//Assets
		private Texture2D ledBarTexture, ledBarGlowTexture;
		
		private Vector2 position, ledBarSize;
		
		private int timer;
		private List<Vector2> ledPos;
		private int ledI;
		private bool change;
		
		private bool complete;
		
		private float barSize;
		
		public LeaderBoardsConnection(){
			//Db info
			connection = new MySqlNetworking();
			connection.setConnectionParameters(user, pass, server, dataBase);
			
			//Postion calculation
			float x = ((XnaUtility.rightCoord() - XnaUtility.leftCoord())/2f);
			float y = ((XnaUtility.topCoord() - XnaUtility.bottomCoord())/2f);
			
			//Class variable declaration
			alpha = 0;
			done = false;
			complete = false;
			ledBarSize = new Vector2(40, 60);
			barSize = 140f;
			position = new Vector2(x-barSize/2f, y);
			timer = 0;
			ledI = 0;
			change = false;
			ledPos = new List<Vector2>(7);
			
			// The thread is created here but only started once the bar has fully faded in, so the
			// query never runs while the bar is still appearing.
			connectionThread = new Thread(connect);
			
			//This fills the list with positons for the ledBar animation
			for(int i = 0; i < 7; i ++){
				// Seven evenly spaced slots across the 140-unit bar, 20 units apart.
				ledPos.Add(new Vector2(position.X + i * (barSize/7), position.Y));
			}
			
		}
		
		public void update(int milliseconds){
			timer += milliseconds;
			
			animationControl();
		}
		
		public void draw(){
			for(int i = 0; i < 7; i ++){
				Image.draw("ledBar", new Vector2(position.X + i * (barSize / 7f), position.Y), ledBarSize, Color.White * 0.4f * alpha);
			}
			
			Image.draw("ledBarGlow", new Vector2(ledPos[ledI].X, position.Y), ledBarSize, Color.White * alpha);
			Image.draw("ledBar", new Vector2(ledPos[ledI].X, position.Y), ledBarSize, Color.White * alpha);
			
			string writeString = "";
			if(XnaUtility.isDebug()){
				// In debug builds this shows the latest connection message (the top of the stack), so
				// the stack must hold at least one entry.
				writeString = connection.messages.ElementAt(0);
			}else{
				writeString = "Connecting . . .";
			}
			
			Font.draw("Fonts/Font16", writeString, new Vector2(position.X, position.Y + 15), false, 0f, Color.White * alpha);
		}
		
		/// <summary>
		/// Animates the ledBar according to the timer and the alpha according to its state 
		/// </summary>
		private void animationControl(){
			if(!done){
				if(alpha < 1){
					alpha += 0.05f;
				}else if(connectionThread.ThreadState == System.Threading.ThreadState.Unstarted){
					connectionThread.Start();
				}
			}else if(done){
				if(alpha > 0){
					alpha -= 0.05f;
				}else{
					complete = true;
				}
			}

			// Every 125 ms the lit segment moves one slot, bouncing between slots 0 and 6.
			if (timer >= 125){
				if (change){
					if(ledI > 0){
						ledI --;
					}else{
						change = !change;
						ledI ++;
					}
				}else if(!change){
					if(ledI < 6){
						ledI ++;
					}else{
						change = !change;
						ledI --;
					}
				}
				
				timer = 0;
			}
		}
		
		private void connect(){
			// Runs on the worker thread. done is set only after a successful connect and query, so
			// on failure the bar never fades out and connectionComplete stays false.
			if(connection.connect()){ //This will block, doing this is in a thread
				List<List<string>> queryResult =  connection.query("select gamertag, score, region from global order by score desc");
				
				List<LeaderBoardEntry> entries = new List<LeaderBoardEntry>();
				
				// Each row must have gamertag, score and region in columns 0, 1 and 2, matching
				// the select order.
				for (int i = 0; i < queryResult.Count; i++){
					string name = "";
					string score = "";
					string region = "";
					
					name = queryResult[i][0];
					score = queryResult[i][1];
					region = queryResult[i][2];
					
					entries.Add(new LeaderBoardEntry(name,score,region));
				}
				
				LeaderBoardsData.setData(entries);
				
				connection.disconnect();
				done = true;
			}
		}
		
		public bool connectionComplete(){
			return complete;
		}
		
	}
}
